/*
 * Asks whether to quit: Yes ends the application through Application.Quit, and No only closes the
 * window.
 */
using UnityEngine;

namespace ProjectN
{
    namespace Window
    {
        public class QuitWindow : Window
        {
            public override void Close()
            {
                base.Close();
            }

            public void OnYes()
            {
                Application.Quit();
            }

            public void OnNo()
            {
                Close();
            }
        }
    }
}
