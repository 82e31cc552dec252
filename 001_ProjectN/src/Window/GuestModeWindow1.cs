/*
 * Login prompt for guest players: OnLogin closes the window if the social bridge already has a
 * valid session. Otherwise it starts a background NAVER login and, on success, closes the window
 * and shows a confirmation popup.
 */
using Social;

namespace ProjectN.Window
{
    public class GuestModeWindow1 : Window
    {        
        public void OnLogin()
        {
            ISocialBridge bridge = SocialHandler.Instance.SocialBridge;
            // Without a social bridge, the click is ignored.
            if (bridge == null)
            {
                return;
            }
            
            if (bridge.IsValidSession())
            {
                base.Close();
            }
            else
            {     
                ProjectN.Helper.LoginHelper.StartInBackground(Consts.SOCIAL.NAVER, result =>
                {
                    if (result)
                    {
                        base.Close();
                        WindowManager.Instance.OpenYesPopup("로그인 성공");   
                    }
                });
            }
        }
    }
}
