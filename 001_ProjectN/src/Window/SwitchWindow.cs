/*
 * A Window subclass whose Close only calls the base Window.Close.
 */
using UnityEngine;
using Holoville.HOTween;

namespace ProjectN.Window
{
    public class SwitchWindow : Window
    {
        public UISprite back;

        public override void Close()
        {
            base.Close();
        }
    }
}
