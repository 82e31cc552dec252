/*
 * Shows the finished-episode popup: Show fills the title and both messages with the user's
 * LastUnlockIndex and name through L10n.
 */
using ProjectN.Helper;
using UnityEngine;
using Galnovik;

namespace ProjectN.Window
{
    public class EpisodeCompletePopup : Window
    {
        public UILabel title;
        public UILabel message1;
        public UILabel message2;

        public override void Show(params object[] args)
        {
            base.Show();

            string name = SocialHelper.UserName;
            int index = SessionManager.Session.UserState.Episode.LastUnlockIndex;
            OOO.Set(title, L10n._("에피소드{0} 완료", index));
            OOO.Set(message1, L10n._("에피소드{0} 완성!", index));
            OOO.Set(message2, L10n._("{0} 님! 정말 멋진 플레이였어요!\n선물로 하트를 가득 채워드릴게요!", name));
        }

        /// <summary>
        /// Close is overridden with an empty body, so a generic close request does nothing and the
        /// popup closes only from OnGetHeartButtonClicked.
        /// </summary>
        public override void Close()
        {
        }

        public void OnGetHeartButtonClicked()
        {
            // This calls the base class directly because this class's own Close override does
            // nothing.
            base.Close();

            LogicHelper.RunOpenedUnlockPopupAndFillHeart();
        }
    }
}
