namespace ProjectN.Game.StageMaker
{
    /// <summary>
    /// Editor palette actions. Stage data stores them as numbers (ActionData.action), so the
    /// values must not change; the name builds the tile sprite ("block_" + action).
    /// </summary>
    public enum Actions
    {
        none = 0,
        back = 1,
        notplace = 2,
        notpass = 3,
        remove = 4,
        warp = 5,
        removeWarp = 6,
        tutorial = 7,
        removeTutorial = 8,
        jelly1 = 9,
        jelly2 = 10,
        rock1 = 11,
        rock2 = 12,
        cream = 13,
        choco = 14,
        ribbon = 15,
        bomb = 16,
        a = 17,
        b = 18,
        c = 19,
        d = 20,
        e = 21,
        a_auto = 22,
        a1 = 23,
        b1 = 24,
        rainbow = 25,
        mousea = 26,
        collect_wayin = 27,
        collect_wayout = 28,
        collection1 = 29,
        collection2 = 30,
    }
}
