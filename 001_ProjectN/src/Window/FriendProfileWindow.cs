/*
 * Profile window for one friend; it is opened with the friend ID as the first Show argument. Setup
 * loads the friend's data, name and picture, and UpdateState then decides whether a heart can be
 * sent. If a heart can be sent, the button is enabled. Otherwise a coroutine shows the remaining
 * wait once a second and calls UpdateState again when the wait runs out. Sending a heart goes
 * through a yes/no popup and LogicHelper.RunSendHeart, and the state is refreshed afterwards. The
 * diamond button opens SendGiftWindow for the same friend.
 */
using System.Collections;
using ProjectN.Helper;
using ProjectN.Session;
using ProjectN.Window.Component;
using UnityEngine;
using Galnovik;

namespace ProjectN.Window
{
    public class FriendProfileWindow : Window
    {
        public UserInfoItem         friendProfile;
        public OUIButton            SendHeart;
        public OUIButton            SendDiamond;
        public OUILabel             HeartText;
        public OUILabel             Comment;

        protected ClientFriendState friend;
        protected string            lastUrl;
        
        public override void Show(params object[] args)
        {
            base.Show(args);

            string friendID = (string)args[0];

            Setup(friendID);
        }
        
        private void Setup(string friendID)
        {
            friend = SocialHelper.GetFriendData(friendID);
            string name = SocialHelper.GetFriendName(friendID);
            string url = lastUrl = friend.ImageUrl;
            OOO.Set(friendProfile, name, 0, url);

            UpdateState();
        }

        private void UpdateState()
        {
            // Stops any running countdown first, so repeated UpdateState calls from this class
            // leave at most one countdown writing to HeartText.
            StopAllCoroutines();

            bool canSendHeart = LogicHelper.CanSendHeart(friend);
            if (canSendHeart)
            {
                OOO.Set(HeartText, "보내기");
                OOO.Enable(SendHeart, true);
            }
            else
            {
                OOO.Enable(SendHeart, false);
                StartCoroutine(UpdateStateRemainTime());
            }

            OOO.SetTextForce(Comment, L10n.Format("선물을 통해 {0} 님을 응원해주세요!", friend.Name));
        }

        private IEnumerator UpdateStateRemainTime()
        {
            while (true)
            {
                // Re-reads the remaining seconds on every pass instead of counting down locally,
                // so the label follows whatever LogicHelper reports.
                int second = LogicHelper.GetSendMessageLeftTimeSeconds(Consts.MESSAGE_TYPE.HEART, friend.UID);
                if (second > 0)
                {
                    OOO.Set(HeartText, OUtil.Time2HHMMSS(second));
                    yield return new WaitForSeconds(1);
                }
                else
                {
                    // Once no wait remains, UpdateState checks CanSendHeart again and sets the
                    // button for the new state.
                    UpdateState();
                    break;
                }
            }
        }

        public void OnHeart()
        {
            string fname = friend.Name;

            WindowManager.Instance.OpenYesNoPopup(L10n.Format("{0} 님에게 하트를 보내시겠어요?", fname),
                ok =>
                {
                    if (!ok) return;
                 
                    LogicHelper.RunSendHeart(friend.UID, res =>
                    {
                        if (res)
                        {
                            WindowManager.Instance.Toast.AddHeart(L10n.Format("{0} 님에게 하트를 보냈어요.", fname));
                        }
                       
                        // Refreshes even when the send result is false, so the button and label
                        // match LogicHelper's current answer.
                        UpdateState();
                    });                    
                });
        }

        public void OnDiamond()
        {
            WindowManager.Instance.Open<SendGiftWindow>(friend);
        }
    }
}
