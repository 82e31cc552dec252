/*
 * Shows a modal message with one or two buttons and reports the player's choice to a callback
 * supplied by the caller. Show unpacks a fixed argument array, lays out the buttons for the chosen
 * type, fills the message and OK label, and stores the callback and type. OnYes and OnNo close the
 * window before invoking the callback with true or false. Close routes through them, so dismissing
 * a two-button popup counts as No and dismissing an alert counts as Yes.
 */
using UnityEngine;
using Galnovik;

namespace ProjectN
{
    namespace Window
    {
        public class PopupWindow : Window
        {
            /// <summary>
            /// Button layouts: Yes shows only the OK button at x = 0, YesNo puts OK at x = 120 and
            /// No at x = -120, and NoYes swaps those two positions.
            /// </summary>
            public enum PopupTypes
            {
                Yes,      // for alert
                YesNo,
                NoYes,
            }

            /// <summary>
            /// Receives true when OnYes ran and false when OnNo ran.
            /// </summary>
            public delegate void PopupCallback(bool result);

            /// <summary>
            /// Remembered from Show so that Close can decide which answer a dismissal means.
            /// </summary>
            protected PopupTypes PopupType;
            public PopupCallback Callback;

            public OUILabel content;
            public OUILabel okLabel;
            public OUILabel noLabel;
            public OUIButton okButton;
            public OUIButton noButton;

            /// <summary>
            /// args must hold, in order, a PopupTypes, the message string, the OK button text and a
            /// PopupCallback, which may be null. A short array throws IndexOutOfRangeException, a
            /// wrong type throws InvalidCastException, and a null first entry cannot be unboxed to
            /// the enum.
            /// </summary>
            public override void Show(params System.Object[] args)
            {
                base.Show(args);

                PopupTypes type = (PopupTypes)args[0];
                string message = (string)args[1];
                string okText = (string)args[2];
                PopupCallback callback = (PopupCallback)args[3];

                SetType(type);
                SetContent(message);
                SetOkLabel(okText);

                // If Close runs before any Show, it sees the default type Yes (value 0) and a null
                // callback, so it only closes.
                Callback = callback;
                PopupType = type;
            }

            /// <summary>
            /// Resolves the popup instead of only hiding it, so a close action still reports an
            /// answer through the callback. A PopupType outside the three listed values leaves the
            /// window open.
            /// </summary>
            public override void Close()
            {
                if (PopupType == PopupTypes.YesNo ||
                    PopupType == PopupTypes.NoYes)
                {
                    OnNo();
                }
                else if (PopupType == PopupTypes.Yes)
                {
                    OnYes();
                }
            }

            private void SetContent(string text)
            {
                OOO.Set(this.content, text);
            }

            private void SetOkLabel(string text)
            {
                OOO.Set(this.okLabel, text);
            }

            private void SetType(PopupTypes type)
            {
                // Every layout shares y = -79 and differs only in x: 0 for a single button, ±120
                // for a pair.
                switch (type)
                {
                    case PopupTypes.Yes:
                        {
                            OOO.Active(okButton, true);
                            OOO.Active(noButton, false);
                            OOO.Position(okButton, 0f, -79f, 0f);
                        }
                        break;

                    case PopupTypes.YesNo:
                        {
                            OOO.Active(okButton, true);
                            OOO.Active(noButton, true);
                            OOO.Position(okButton, 120f, -79f, 0f);
                            OOO.Position(noButton, -120f, -79f, 0f);
                        }
                        break;

                    case PopupTypes.NoYes:
                        {
                            OOO.Active(okButton, true);
                            OOO.Active(noButton, true);
                            OOO.Position(noButton, 120f, -79f, 0f);
                            OOO.Position(okButton, -120f, -79f, 0f);
                        }
                        break;
                }
            }

            /// <summary>
            /// base.Close runs first and the callback second. Callback is not cleared, so a second
            /// call invokes it again.
            /// </summary>
            public void OnNo()
            {
                base.Close();

                if (Callback != null)
                {
                    Callback(false);
                }
            }

            /// <summary>
            /// Same order as OnNo, but reports true.
            /// </summary>
            public void OnYes()
            {
                base.Close();

                if (Callback != null)
                {
                    Callback(true);
                }
            }
        }
    }
}
