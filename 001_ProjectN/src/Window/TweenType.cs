namespace ProjectN.Window
{
    /// <summary>
    /// How a window comes in and goes out (WindowTweener).
    /// </summary>
    public enum TweenType
    {
        None,
        Slide,
    }
}
