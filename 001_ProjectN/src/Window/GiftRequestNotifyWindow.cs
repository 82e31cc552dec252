/*
 * Tells the user a friend has asked for a gift. Show takes a Request, Setup looks up the sender by
 * request.From and shows their picture with a greeting to the user, and OnOK opens SendGiftWindow
 * for that sender.
 */
using ProjectN.GameData;
using ProjectN.Helper;
using ProjectN.Session;
using ProjectN.State.SubState.Data;
using ProjectN.Window.Component;
using Request = ProjectN.State.SubState.Data.Request;
using Galnovik;

namespace ProjectN.Window
{
    public class GiftRequestNotifyWindow : Window
    {
        public UserInfoItem      user;
        public UILabel           message1;

        protected ClientFriendState friendState;        
        protected string lastUrl;


        public override void Show(params object[] args)
        {
            base.Show(args);
            Request request = (Request)args[0];
            
            Setup(request);
        }

        private void Setup(Request request)
        {
            friendState = SocialHelper.GetFriendData(request.From);
            // If the sender is not found, the picture and message stay as they were and
            // friendState stays null.
            if (friendState != null)
            {
                string name = SocialHelper.UserName;
                string greeting = L10n.Format("{0} 님!", name);
                // The name slot is left empty; the greeting names the current user, not the
                // sender.
                OOO.Set(user, string.Empty, 0, friendState.ImageUrl);
                OOO.Set(message1, greeting);
            }
        }

        public void OnOK()
        {
            WindowManager.Instance.Open<SendGiftWindow>(friendState);
        }
    }
}
