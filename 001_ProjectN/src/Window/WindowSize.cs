namespace ProjectN.Window
{
    using UnityEngine;

    /// <summary>
    /// Size of the UI in UI units: 640 wide, and as high as the screen's aspect gives.
    /// </summary>
    public static class WindowSize
    {
        private const int BaseWidth = 640;

        public static int Width
        {
            get
            {
                return BaseWidth;
            }
        }

        public static int Height
        {
            get
            {
                return (int)((float)BaseWidth * Screen.height / Screen.width);
            }
        }
    }
}
