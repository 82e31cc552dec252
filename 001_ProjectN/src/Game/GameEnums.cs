namespace ProjectN.Game
{
    /// <summary>
    /// Stage goal. Stored as a number in the stage data (StageData.ModeType).
    /// </summary>
    public enum ModeTypes
    {
        Score = 0,
        Mouse = 1,
        Jelly = 2,
        Collect = 3,
        Time = 4,
        Infinity = 5,
    }

    /// <summary>
    /// What the end volume counts: moves, or seconds in the old data form (see
    /// StageDataProvider.ConvertJson2StageData).
    /// </summary>
    public enum EndTypes
    {
        Turn = 0,
        Time = 1,
    }

    /// <summary>
    /// How often bombs and cream appear; None turns the gimmick off.
    /// </summary>
    public enum ModeDifficultys
    {
        None = 0,
        Easy = 1,
        Medium = 2,
        Hard = 3,
    }

    /// <summary>
    /// What made a block go: a dragged chain, a two-special mix, a touch, a special's blast or a
    /// 4-combine. Scoring and the chain count depend on it (StageLogic.AddScore).
    /// </summary>
    public enum MatchingTypes
    {
        None,
        Drag,
        Mix,
        Touch,
        Special,
        Auto,
    }
}
