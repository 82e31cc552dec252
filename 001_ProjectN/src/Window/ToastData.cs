namespace ProjectN.Window
{
    /// <summary>
    /// One toast: its text and the icon shown beside it (ToastWindow.GetToastIcon).
    /// </summary>
    public class ToastData
    {
        public enum IconType
        {
            Default,
            Unlock,
            Heart,
            Gift,
        }

        public string message;
        public IconType iconType;
    }
}
