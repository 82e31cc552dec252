/*
 * Lists the friends who helped unlock the most recently unlocked world. Each friend slot is filled
 * with a helper in order, and slots beyond the helper list get a placeholder through SetupFake.
 */
namespace ProjectN.Window
{
    #region ExternalNamespaces
    using Session;
    using State.SubState;
    using Helper;
    using System.Collections.Generic;
    using ProjectN.Window.Component;
    #endregion

    public class UnlockSuccessPopup : Window
    {
        #region Variables
        public UserInfoItem[] helpedFriends;
        #endregion

        #region Override Methods
        public override void Show(params object[] args)
        {
            base.Show();

            EpisodeState episode = SessionManager.Session.UserState.Episode;            
            // LastUnlockIndex is taken as one past the newest unlocked world, so an index of 3
            // reads the helpers of world 2.
            int worldId = episode.LastUnlockIndex - 1;
            List<string> helps = episode.GetHelpUnlock(worldId);

            int count = 0;
            foreach (UserInfoItem user in this.helpedFriends)
            {
                // A null helper list or too few helpers fills the rest of the slots with
                // placeholders.
                if (null == helps || helps.Count <= count)               
                    user.SetupFake();
                else                
                    user.Setup(SocialHelper.GetFriendData(helps[count]));

                count++;
            }
        }
        #endregion

        public void OnNextButtonClicked()
        {
            base.Close();
        }
    }
}
