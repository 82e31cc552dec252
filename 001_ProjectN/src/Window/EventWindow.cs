/*
 * Shows an event image, loaded from the URL given as the first Show argument, scaled to fill the
 * window width.
 */
using UnityEngine;

namespace ProjectN.Window
{
    public class EventWindow : Window
    {
        public OUILabel             loadingLbl;
        public UITexture            eventSpr;
        public Transform            bottom;        

        protected override void Awake()
        {
            base.Awake();

            // Pins the bottom anchor to the lower screen edge, half the window height below
            // center.
            OOO.Position(bottom, 0, WindowSize.Height * -0.5f);
        }

        public override void Show(params object[] args)
        {
            base.Show(args);

            string url = (string)args[0];
            
            OOO.Load(url, (string imgUrl, Texture2D tex2d) =>
            {
                OOO.Set(eventSpr, tex2d);
                
                // Keeps the aspect ratio: a 360x540 image in a 720-wide window gets a ratio of 2
                // and is sized to 720x1080.
                float scaleRatio = (float)(WindowSize.Width) / tex2d.width;

                OOO.Dimension(eventSpr, (int)(tex2d.width * scaleRatio), (int)(tex2d.height * scaleRatio));
            });
        }
    }
}
