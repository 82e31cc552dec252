using ProjectN.State;
using ProjectN.State.SubState;
using ProjectN.State.SubState.Data;
using System;

namespace ProjectN.SessionContext
{
    /// <summary>
    /// Every member is an empty virtual, so this base sends nothing. A subclass overrides only the
    /// calls it needs.
    /// </summary>
    public class BaseMessageBroker
    {
        /// <summary>
        /// This targets the caller's own state, whereas AppendMessage targets another player given
        /// by SocialInfo.
        /// </summary>
        public virtual void AppendMyMessage(UserState userState, Request message)
        {
        }
        /// <summary>
        /// 메시지를 다른사람에게 보냅니다.
        /// </summary>
        /// <param name="socialInfo">SocialInfo to. 타겟 정보</param>
        /// <param name="message">Request message.</param>
        public virtual void AppendMessage(SocialInfo socialInfo, Request message)
        {
        }

        /// <summary>
        /// 자신에게 Push 를 보냅니다 
        /// </summary>
        /// <param name="alert">Alert 로 팝업 표시여부</param>
        /// <param name="force">푸시권한이 없을경우 강제 after있으면 after 이후 Push 사용</param>
        public virtual void SelfPushMessage(SocialInfo social, PushTokenInfo token, String messageId, String title, String message,
            int alert, int force, int after)
        {
        }

        /// <summary>
        /// 예약된 자신에게 보내는 푸시를 제거합니다.
        /// </summary>
        public virtual void RemoveSelfPushMessage(SocialInfo social, PushTokenInfo token, String messageId)
        {
        }
    }
}
