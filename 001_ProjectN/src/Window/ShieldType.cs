namespace ProjectN.Window
{
    /// <summary>
    /// What stands behind a window: nothing, or the input blocker with the black dim layer.
    /// </summary>
    public enum ShieldType
    {
        None,
        Shield,
    }
}
