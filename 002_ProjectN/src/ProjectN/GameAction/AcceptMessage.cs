/*
 * Accepting a received message from the user's inbox. AcceptMessage.Try checks that the message
 * exists and, for hearts, that accepting it won't pass MaxHeart; Run repeats that check, applies
 * the message by type and then removes it. AcceptHeartReq answers a heart request: it first sends
 * one heart back to the requester through the shared message broker and then lets the base Run
 * remove the request.
 */
using System.Collections.Generic;
using System.Linq;

using ProjectN.State.SubState.Data;

namespace ProjectN.GameAction
{
    public class AcceptMessage : BaseAction
    {
        protected int MessageId;

        public AcceptMessage(int messageId) :base(messageId)
        {
            this.MessageId = messageId;
        }

        public override ERROR_CODE Try()
        {
            //message 없으면 실패
            var state = this.SessionContext.UserState;

            var messages = state.Messages;
            if (!messages.ContainsKey(this.MessageId))
                return ERROR_CODE.ACCEPT_MESSAGE_NOT_FOUND;
            // Example: Heart 4, MaxHeart 5 and a HEART message of Count 2 gives 6 > 5, so the
            // accept is refused and the message stays.
            var message = messages[this.MessageId];

            //받을 아이템이 있으면 하트 오버체크하고..
            if (message.MessageType == Consts.MESSAGE_TYPE.HEART && state.Heart + message.Count > state.MaxHeart)
                return ERROR_CODE.ACCEPT_MESSAGE_OVER_HEART;

            return ERROR_CODE.SUCCESS;
        }

        public override ERROR_CODE Run()
        {
            var result = this.Try();
            if (result != ERROR_CODE.SUCCESS)
                return result;

            //정보 다시 얻고
            var state = this.SessionContext.UserState;

            var messages = state.Messages;
            // Direct indexing relies on Try having just confirmed the key.
            var message = messages[this.MessageId];

            switch (message.MessageType)
            {
                case Consts.MESSAGE_TYPE.HEART:
                case Consts.MESSAGE_TYPE.GIFT:
                    state.RewardItem(message.ItemType, message.Count);
                    break;

                // Passes the message's Count and its sender to the episode's help-unlock record.
                case Consts.MESSAGE_TYPE.UNLOCK_RESPONSE:
                    state.Episode.AddHelpUnlock(message.Count, message.From);
                    break;

                // Nothing is granted here; AcceptHeartReq does the reply before calling this Run.
                case Consts.MESSAGE_TYPE.HEART_REQUEST:
                    break;

                default:         //모두 쪽지에 의해 쌓이고 이 함수에서 딱히 적용하는게 없다.
                    break;
            }

            //메시지 제거
            messages.Remove(this.MessageId);

            return ERROR_CODE.SUCCESS;
        }
    }

    public class AcceptHeartReq : AcceptMessage
    {
        public AcceptHeartReq(int messageId)
            : base(messageId)
        { }

        public override ERROR_CODE Try()
        {
            return base.Try();
        }

        public override ERROR_CODE Run()
        {
            var result = this.Try();
            if (result != ERROR_CODE.SUCCESS)
                return result;

            // Read before base.Run, which removes the message from Messages.
            var recvRequest = this.SessionContext.UserState.Messages[this.MessageId];

            // One heart goes back, addressed below to the requester's Uid on the accepter's own
            // social network.
            var sendMessage = Request.CreateGiftHeart(this.SessionContext.UserState.SocialInfo.Uid, this.SessionContext.ActionTime, 1);
            ProjectN.Domain.MessageBroker.AppendMessage(new SocialInfo
                                                            {
                                                                Social=this.SessionContext.UserState.SocialInfo.Social
                                                                ,Uid=recvRequest.From
                                                            }
                                                        , sendMessage);

            return base.Run();
        }
    }
}
