namespace ProjectN.Window
{
    public enum WindowStates
    {
        Close,
        Open,
        Reserve,
    }
}
