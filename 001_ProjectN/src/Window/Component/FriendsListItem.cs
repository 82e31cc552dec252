/*
 * Drives one friend row in a scroll list and the heart-send button on it. Setup stores the friend
 * state in a field that UpdateState, the countdown coroutine and OnHelp all read, so Setup must
 * run before any of them. UpdateState decides whether the button is hidden, disabled or enabled.
 * While sending is not allowed yet, a coroutine rewrites the button text every second and calls
 * UpdateState again when the wait ends. OnHelp confirms, sends a heart and then refreshes the
 * button.
 */
using UnityEngine;
using System.Collections;

using static Galnovik.L10n;

using ProjectN;
using ProjectN.State;
using ProjectN.State.SubState;
using ProjectN.GameData;
using ProjectN.Helper;

namespace ProjectN.Window.Component
{
    public class FriendsListItem : ScrollListItem
    {
        public UITexture picture;
        public UILabel Name;
        public UILabel StageInfo;
        public OUILabel ButtonText;
        public OUIButton Button;

        protected Session.ClientFriendState state;
        protected string lastUrl;

        public void Setup(Session.ClientFriendState state)
        {
            this.state = state;

            // lastUrl holds the most recently requested image, so a load that finishes after the
            // row has been set up again with another URL is ignored.
            string url = lastUrl = state.ImageUrl;
            OOO.Set(Name, state.Name);
            // The label shows CurrentStage + 1, so a CurrentStage of 4 is displayed as 5.
            OOO.Set(StageInfo, _("{0} 스테이지에서 막혔어요", state.CurrentStage + 1));

            OOO.Load(url, (resUrl, resTex) =>
            {
                if(lastUrl == resUrl)
                {
                    OOO.Set(picture, resTex);
                    OOO.TweenAlpha(picture, 0f, 1f, 0.3f);
                }
            });
            
            UpdateState();
        }

        public void UpdateState()
        {
            // This stops any countdown left over from an earlier call, so only one coroutine
            // writes ButtonText.
            StopAllCoroutines();

            bool isMe = state.UID == SessionManager.Session.UserState.SocialInfo.Uid;

            if(isMe)
            {
                OOO.Active(Button, false);
            }
            else
            {
                OOO.Active(Button, true);

                if(state.MessageBlocked)
                {
                    OOO.Set(ButtonText, "수신 차단");
                    OOO.Enable(Button, false);
                    // Returning here skips the send check, so a blocked friend never gets a
                    // countdown.
                    return;
                }

                bool canSendMessage = LogicHelper.CanSendMessage(Consts.MESSAGE_TYPE.HEART, state.UID);

                if(canSendMessage)
                {
                    OOO.Set(ButtonText, "보내기");
                    OOO.Enable(Button, true);
                }
                else
                {
                    // The button text is not set here because the coroutine writes the remaining
                    // time before its first yield.
                    OOO.Enable(Button, false);
                    StartCoroutine(UpdateStateRemainTime());
                }
            }
        }

        IEnumerator UpdateStateRemainTime()
        {
            while(true)
            {
                int second = LogicHelper.GetSendMessageLeftTimeSeconds(Consts.MESSAGE_TYPE.HEART, state.UID);

                if(second > 0)
                {
                    OOO.Set(ButtonText, OUtil.Time2HHMMSS(second));
                    yield return new WaitForSeconds(1f);
                }
                else
                {
                    // At zero this re-runs the send check; if sending is still refused,
                    // UpdateState starts a fresh countdown.
                    UpdateState();
                    yield break;
                }
            }
        }

        public void OnHelp()
        {
            // The name is read at click time, so the popup and the toast use the same name.
            string fname = state.Name;
            WindowManager.Instance.OpenYesNoPopup(_("{0} 님에게 하트를 보내시겠어요?", fname), (ok) =>
            {
                if(ok == false)
                    return;
                
                LogicHelper.RunSendHeart(state.UID, (res) =>
                {
                    if(res)
                    {
                        WindowManager.Instance.Toast.AddHeart(_("{0} 님에게 하트를 보냈어요.", fname));
                    }

                    // This runs whether the send succeeded or not, so a successful send moves the
                    // button into its countdown.
                    UpdateState();
                });
            });
        }
    }
}
