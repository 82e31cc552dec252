namespace ProjectN.Window
{
    #region ExternalNamespaces
    using UnityEngine;

    using Holoville.HOTween;
    #endregion

    /// <summary>
    /// Open and close motion of windows. Show calls the window's TweenFin when the window is in
    /// place; both return how long the motion takes in seconds (0 when there is none).
    /// </summary>
    public static class WindowTweener
    {
        #region Variables
        private const float slideTime_s = 0.3f;
        #endregion

        #region Public Methods
        /// <summary>
        /// Slide brings the window up from below the screen; None leaves it where it is.
        /// </summary>
        public static float Show(Window window, TweenType type)
        {
            switch (type)
            {
                case TweenType.Slide:
                    {
                        Transform t = window.transform;
                        t.localPosition = new Vector3(0f, -WindowSize.Height, 0f);
                        HOTween.To(t, slideTime_s, new TweenParms()
                            .Prop("localPosition", Vector3.zero)
                            .Ease(EaseType.EaseOutBack)
                            .OnComplete(window.TweenFin));
                        return slideTime_s;
                    }

                default:
                    window.TweenFin();
                    return 0f;
            }
        }

        /// <summary>
        /// Slide takes the window down below the screen.
        /// </summary>
        public static float Hide(Window window, TweenType type)
        {
            switch (type)
            {
                case TweenType.Slide:
                    HOTween.To(window.transform, slideTime_s, new TweenParms()
                        .Prop("localPosition", new Vector3(0f, -WindowSize.Height, 0f))
                        .Ease(EaseType.EaseInBack));
                    return slideTime_s;

                default:
                    return 0f;
            }
        }
        #endregion
    }
}
