namespace ProjectN.Window
{
    /// <summary>
    /// Where a window sits: the one body screen, the HUD over it, the popup stack, or the float
    /// layer above everything.
    /// </summary>
    public enum LayerType
    {
        Body,
        HUD,
        Popup,
        Float,
    }
}
