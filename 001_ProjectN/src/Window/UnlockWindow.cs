/*
 * Shows a locked world along with the friends who have already helped unlock it. It offers either
 * a help request to friends or an immediate unlock. Show reads the world id from args[0], and
 * Setup fills the friend slots and stores that id for OnImmediate.
 */
namespace ProjectN.Window
{
    #region ExternalNamespaces
    using System.Collections.Generic;

    using Session;
    using ProjectN.Window.Component;
    using Helper;
    #endregion

    public class UnlockWindow : Window
    {
        #region Variables
        public UserInfoItem[] helpedFriends;
        protected int episodeID;
        #endregion

        #region Override Methods
        public override void Show(params object[] args)
        {
            base.Show(args);
			// args[0] must be a boxed int world id.
			int worldId = (int)args[0];
            this.Setup(worldId);
        }
        #endregion

		#region Private Methods
		private void Setup(int worldId)
		{
			this.episodeID = worldId;

			List<string> helps = SessionManager.Session.UserState.Episode.GetHelpUnlock(worldId);

			int count = 0;
			foreach (UserInfoItem user in this.helpedFriends)
			{
				// Slots without a matching helper are cleared with SetupNull.
				if (null == helps || helps.Count <= count)
                    user.SetupNull();
                else
                    user.Setup(SocialHelper.GetFriendData(helps[count]));

				count++;
			}
		}
		#endregion

		#region Event Callbacks
        /// <summary>
        /// 친구에 도움 요청
        /// </summary>
        public void OnHelp()
        {
            // Guests get the guest-mode window instead of the friend request.
            if (Social.SocialHandler.Instance.IsGuestMode)
            {
                MonoSingleton<WindowManager>.Instance.Open<GuestModeWindow1>();
				return;
            }

			MonoSingleton<WindowManager>.Instance.OpenRequest(Consts.MESSAGE_TYPE.UNLOCK_REQUEST);
        }

		/// <summary>
		/// 즉시 오픈
		/// </summary>
		public void OnImmediate()
		{
			LogicHelper.UnlockEpisodeImmediate(this.episodeID, result =>
			{
				if (result == true)
				{
					// The window closes only on success and then raises OpenUnlockPopup; on
					// failure it stays open.
					base.Close();

                    MonoSingleton<WindowManager>.Instance.EventQueue.SendEvent(WindowManager.WindowEvent.OpenUnlockPopup);
				}
			});
		}
		#endregion
    }
}
