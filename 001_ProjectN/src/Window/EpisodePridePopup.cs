/*
 * Popup for a finished episode that shows LastUnlockIndex in its title and message, and offers
 * buttons that open PrideAndGetCoinPopup or close the popup.
 */
using Galnovik;

namespace ProjectN.Window
{
    public class EpisodePridePopup : Window
    {
        public UILabel titleLbl;
        public UILabel message1;

        public override void Show(params object[] args)
        {
            base.Show();

            int index = SessionManager.Session.UserState.Episode.LastUnlockIndex;
            OOO.Set(titleLbl, L10n.Format("에피소드{0} 완료", index));            
            OOO.Set(message1, L10n._("에피소드{0} 완성!", index));
        }

        public void OnPrideButtonClicked()
        {
            // Opens the next popup on top without closing this one.
            WindowManager.Instance.Open<PrideAndGetCoinPopup>();
        }

        public void OnCloseButtonClicked()
        {
            Close();
        }
    }
}
