/*
 * Window whose Close override does nothing, so calling Close on it leaves it in place.
 */
using UnityEngine;
using Galnovik;

namespace ProjectN.Window
{
    public class LoadingWindow : Window
    {
        public LoadingWindow()
        {
        }

		public override void Close ()
		{
		}
    }
}
