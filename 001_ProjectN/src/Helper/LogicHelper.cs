/*
 * Wraps the current client session and the game's action pipeline into one-call helpers for social
 * messages, invites, sharing, gameplay, purchases, messages and account tasks. Most queries build
 * an action and ask ActionHelper.TryAction whether it would succeed, while the Run and Send
 * methods execute actions through ActionHelper.RunAction and record events with Tracker. Social
 * sends go through the single SocialBridge.SendMessageCallback slot, and the matching game action
 * runs only after the bridge reports success. Shop purchases chain a validity check, a
 * confirmation popup, the action and a completion popup. Store purchases go from InAppBilling to a
 * Payment action and back to InAppBilling.Confirm.
 */
using Galnovik;
using Galnovik.Billing;
using ProjectN.Client.Network;
using ProjectN.Client.Network.Struct;
using static ProjectN.Consts;
using ProjectN.Game;
using ProjectN.GameAction;
using ProjectN.Packet.Response;
using ProjectN.Session;
using ProjectN.State.SubState;
using static ProjectN.State.SubState.Counter;
using ProjectN.State.SubState.Data;
using ProjectN.Window;
using Social;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ProjectN.Helper
{
    public static class LogicHelper
    {

        #region 생각보다 원하는 기능을 가져오기 힘든 ClientSession을 Wrapping한다!

        /// <summary>
        /// Reads the clock again on every access, so two reads in one method can differ.
        /// </summary>
        public static int actionTime
        {
            get
            {
                return Timestamp.ToTimestamp();
            }
        }

        /// <summary>
        /// Re-read on each access, so callers always see whatever session SessionManager currently
        /// holds.
        /// </summary>
        public static ClientSessionContext session { get { return SessionManager.Session; } }

        #endregion

        #region 로직을 Query하는 함수

        public static bool IsHeartEmpty()
        {
            // A zero or negative heart count both count as empty.
            return SessionManager.Session.UserState.Heart <= 0;
        }

        /// <summary>
        /// Maps a message type to the action that would send it, so the two Can methods below share
        /// one switch. An unlisted type yields null. The unlock request uses the session's current
        /// LastUnlockIndex as the episode argument.
        /// </summary>
        private static BaseAction CreateMessageAction(MESSAGE_TYPE type, String uid)
        {
            switch (type)
            {
                case MESSAGE_TYPE.HEART:
                    return new SendHeart(uid);
                case MESSAGE_TYPE.INVITE:
                    return new SendInvite(uid);
                case MESSAGE_TYPE.HEART_REQUEST:
                    return new SendHeartRequest(uid);
                case MESSAGE_TYPE.GIFT_REQUEST:
                    return new SendGiftRequest(uid);
                case MESSAGE_TYPE.UNLOCK_REQUEST:
                    return new SendUnlockEpisode(uid, session.UserState.Episode.LastUnlockIndex);
                case MESSAGE_TYPE.PROUD:
                    return new WriteProud(uid);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Only checks through TryAction and never runs the action, so no state changes and no
        /// popup is shown.
        /// </summary>
        public static bool CanSendMessage(MESSAGE_TYPE type, String uid)
        {
            BaseAction action = CreateMessageAction(type, uid);

            return ActionHelper.TryAction(action) == BaseAction.ERROR_CODE.SUCCESS;
        }

        /// <summary>
        /// Same check as CanSendMessage, but TryActionWithErrorHandler also handles the failure
        /// code, which the name ties to an error popup.
        /// </summary>
        public static bool CanSendMessageWithErrorPopup(MESSAGE_TYPE type, String uid)
        {
            BaseAction action = CreateMessageAction(type, uid);

            return ActionHelper.TryActionWithErrorHandler(action) == BaseAction.ERROR_CODE.SUCCESS;
        }

        /// <summary>
        /// Reads the per-friend counter for the type and subtracts the current timestamp. For
        /// example, a counter of 1000 read at time 940 gives 60. A type not in the switch leaves
        /// counterTime at 0, so the result is minus the current timestamp.
        /// </summary>
        public static int GetSendMessageLeftTimeSeconds(MESSAGE_TYPE type, String uid)
        {
            int counterTime = 0;
            switch (type)
            {
                case MESSAGE_TYPE.HEART:
                    counterTime = session.UserState.Counter.GetCounter(Timestamp.ToTimestamp(), CounterTypes.HEART_SEND_FRIENDS, uid);
                    break;
                case MESSAGE_TYPE.INVITE:
                    counterTime = session.UserState.Counter.GetCounter(Timestamp.ToTimestamp(), CounterTypes.INVITE_FRIENDS, uid);
                    break;
                case MESSAGE_TYPE.HEART_REQUEST:
                    counterTime = session.UserState.Counter.GetCounter(Timestamp.ToTimestamp(), CounterTypes.HEART_REQUEST_FRIENDS, uid);
                    break;
                case MESSAGE_TYPE.GIFT_REQUEST:
                    counterTime = session.UserState.Counter.GetCounter(Timestamp.ToTimestamp(), CounterTypes.GIFT_REQUEST, uid);
                    break;
                case MESSAGE_TYPE.UNLOCK_REQUEST:
                    counterTime = session.UserState.Counter.GetCounter(Timestamp.ToTimestamp(), CounterTypes.UNLOCK_REQUEST_FRIENDS, uid);
                    break;
                case MESSAGE_TYPE.PROUD:
                    counterTime = session.UserState.Counter.GetCounter(Timestamp.ToTimestamp(), CounterTypes.PROUD_FRIENDS, uid);
                    break;
                default:
                    break;
            }

            return counterTime - Timestamp.ToTimestamp();
        }

        /// <summary>
        /// Dry run only: AcceptMessage is tried with the given id and never executed here.
        /// </summary>
        public static bool CanAcceptMessage(int msgId)
        {
            return ActionHelper.TryAction(new AcceptMessage(msgId)) == BaseAction.ERROR_CODE.SUCCESS;
        }

        /// <summary>
        /// The order of checks decides which code comes back. Action rules are tested first, then
        /// the message-block flag, then device support, so a friend who is both blocked and
        /// unsupported reports the block.
        /// </summary>
        public static BaseAction.ERROR_CODE TrySendInvite(ClientNonFriendState data)
        {
            SendInvite action = new SendInvite(data.UID);

            BaseAction.ERROR_CODE ret = ActionHelper.TryAction(action);
            if (ret != BaseAction.ERROR_CODE.SUCCESS)
                return ret;

            if (data.SocialMessageBlocked)
                return BaseAction.ERROR_CODE.FRIEND_INVITE_MESSAGE_BLOCKED;
                
            if (!data.SupportedDevice)
                return BaseAction.ERROR_CODE.FRIEND_USING_UNSUPPORTED_DEVICE;

            return BaseAction.ERROR_CODE.SUCCESS;
        }

        /// <summary>
        /// 친구 초대를 보낼 수 있는지 체크하고, 클라이언트에서 확인 가능한 실패 포함 리턴합니다.
        /// </summary>
        public static bool CanSendInvite(ClientNonFriendState data)
        {
            return TrySendInvite(data) == BaseAction.ERROR_CODE.SUCCESS;
        }

        /// <summary>
        /// 친구 초대를 보낼 수 있는지 체크하고, 클라이언트에서 확인 가능한 실패 포함 리턴합니다. (실패에 대한 기본 팝업 포함)
        /// </summary>
        public static bool CanSendInviteWithErrorPopup(ClientNonFriendState data)
        {
            // The popup is raised here only for a failure code, so success shows nothing.
            BaseAction.ERROR_CODE ret = TrySendInvite(data);

            if (ret != BaseAction.ERROR_CODE.SUCCESS)
                ActionHelper.actionErrorHandler(ret);

            return ret == BaseAction.ERROR_CODE.SUCCESS;
        }
        #endregion

        #region 로직을 명령하는 함수
        /// <summary>
        /// Client-side checks run first and report false through the callback right away. Otherwise
        /// the SendInvite action only runs after the social bridge confirms the message was sent,
        /// so a failed send changes no game state.
        /// </summary>
        public static void RunSendInvite(ClientNonFriendState friendData, Action<bool> callback)
        {
            if (!CanSendInvite(friendData))
            {
                if (callback != null)
                    callback(false);

                return;
            }

            ISocialBridge socialBridge = SocialHandler.Instance.SocialBridge;

            // The bridge holds one callback slot, so this assignment replaces any handler set by
            // an earlier send that has not finished yet.
            socialBridge.SendMessageCallback = (result, stateCode) =>
            {
                if (result)
                {
                    ActionHelper.RunAction(new SendInvite(friendData.UID));
                    Tracker.SocialAction("Send_Invite");
                }

                if (callback != null)
                    callback(result);
            };

            // The message text is looked up by its localization key when the send is made.
            socialBridge.SendMessage(friendData.UID, L10n._("친구_소셜_초대_메세지"));
        }

        /// <summary>
        /// data.IsValid must be true.
        /// </summary>
        public static bool CanSendHeart(ClientFriendState data)
        {
            // The && chain stops at the first false value, so IsValid is read last, after the
            // action check and the block flag.
            return
                ActionHelper.TryAction(new SendHeart(data.UID)) == BaseAction.ERROR_CODE.SUCCESS &&
                !data.MessageBlocked &&
                data.IsValid;
        }

        /// <summary>
        /// The result reports only that the send was started. It is always SUCCESS, and the real
        /// outcome reaches the caller through the callback. No action check is made here, so
        /// callers are expected to use CanSendHeart first.
        /// </summary>
        public static BaseAction.ERROR_CODE RunSendHeart(String uid, Action<bool> callback)
        {
            ISocialBridge socialBridge = SocialHandler.Instance.SocialBridge;
            socialBridge.SendMessageCallback = (result, stateCode) =>
            {
                if (result)
                {
                    ActionHelper.RunAction(new SendHeart(uid));
                    Tracker.SocialAction("Send_Heart");
                }

                if (callback != null)
                    callback(result);
            };

            socialBridge.SendMessage(uid, L10n._("하트를 보내드려요."));

            return BaseAction.ERROR_CODE.SUCCESS;
        }

        /// <summary>
        /// Same flow as RunSendHeart: the callback slot is replaced, the SendHeartRequest action
        /// runs only on a successful send, and SUCCESS is returned straight away.
        /// </summary>
        public static BaseAction.ERROR_CODE RunSendHeartReq(String uid, Action<bool> callback)
        {
            ISocialBridge socialBridge = SocialHandler.Instance.SocialBridge;
            socialBridge.SendMessageCallback = (result, stateCode) =>
            {
                if (result)
                {
                    ActionHelper.RunAction(new SendHeartRequest(uid));
                    Tracker.SocialAction("Send_HeartRequest");
                }

                if (callback != null)
                    callback(result);
            };

            socialBridge.SendMessage(uid, L10n._("하트를 보내주세요."));

            return BaseAction.ERROR_CODE.SUCCESS;
        }

        /// <summary>
        /// Same flow as RunSendHeart: the SendGiftRequest action and its tracking run only after
        /// the bridge reports success.
        /// </summary>
        public static BaseAction.ERROR_CODE RunSendGiftRequest(String uid, Action<bool> callback)
        {
            ISocialBridge socialBridge = SocialHandler.Instance.SocialBridge;
            socialBridge.SendMessageCallback = (result, stateCode) =>
            {
                if (result)
                {
                    ActionHelper.RunAction(new SendGiftRequest(uid));
                    Tracker.SocialAction("Send_GiftRequest");
                }

                if (callback != null)
                    callback(result);
            };

            socialBridge.SendMessage(uid, L10n._("선물을 보내주세요."));

            return BaseAction.ERROR_CODE.SUCCESS;
        }

        /// <summary>
        /// The item type is cast to int for the SendGift action. The message text does not depend
        /// on the type.
        /// </summary>
        public static BaseAction.ERROR_CODE RunSendGift(String uid, ITEM_TYPE type, Action<bool> callback)
        {
            ISocialBridge socialBridge = SocialHandler.Instance.SocialBridge;
            socialBridge.SendMessageCallback = (result, stateCode) =>
            {
                if (result)
                { 
                    ActionHelper.RunAction(new SendGift(uid, (int)type));
                    Tracker.SocialAction("Send_Gift");
                }

                if (callback != null)
                    callback(result);
            };

            socialBridge.SendMessage(uid, L10n._("선물을 보내드려요."));

            return BaseAction.ERROR_CODE.SUCCESS;
        }

        /// <summary>
        /// Picks which localized text RunWriteProud sends.
        /// </summary>
        public enum ProudMsgType
        {
            EpisodeClear,
            HighScore,
        }
        /// <summary>
        /// The text is chosen from the enum before sending. An unlisted value leaves the text as
        /// string.Empty when it reaches L10n._.
        /// </summary>
        public static BaseAction.ERROR_CODE RunWriteProud(String uid, ProudMsgType proudMsgType, Action<bool> callback)
        {
            var msg = string.Empty;
            switch (proudMsgType)
            {
                case ProudMsgType.EpisodeClear:
                    msg = "자랑하기 - 에피소드 클리어!";
                    break;
                case ProudMsgType.HighScore:
                    msg = "훗! 제가 당신의 점수를 앞질렀어요. 앞서서 기다릴테니 어서 따라와보세요.";
                    break;
                default:
                    break;
            }

            ISocialBridge socialBridge = SocialHandler.Instance.SocialBridge;
            socialBridge.SendMessageCallback = (result, stateCode) =>
            {
                if (result)
                {
                    ActionHelper.RunAction(new WriteProud(uid));
                }

                if (callback != null)
                    callback(result);
            };

            socialBridge.SendMessage(uid, L10n._(msg));

            return BaseAction.ERROR_CODE.SUCCESS;
        }

        /// <summary>
        /// The episode id is passed in by the caller here, while CreateMessageAction uses the
        /// session's LastUnlockIndex for the same action type.
        /// </summary>
        public static BaseAction.ERROR_CODE SendUnlock(String uid, int episodeID, Action<bool> callback)
        {
            ISocialBridge socialBridge = SocialHandler.Instance.SocialBridge;
            socialBridge.SendMessageCallback = (result, stateCode) =>
            {
                if (result)
                {
                    ActionHelper.RunAction(new SendUnlockEpisode(uid, episodeID));
                    Tracker.SocialAction("Send_UnlockRequest");
                }

                if (callback != null)
                    callback(result);
            };

            socialBridge.SendMessage(uid, L10n._("잠금을 해제해주세요"));

            return BaseAction.ERROR_CODE.SUCCESS;
        }
        #endregion

        #region 기타 함수
        
        /// <summary>
        /// Checks MessageBlocked, whereas TrySendInvite checks SocialMessageBlocked and
        /// SupportedDevice, so the two can disagree for the same friend.
        /// </summary>
        public static bool CanInviteFriend(ClientNonFriendState data)
        {
            SendInvite action = new SendInvite(data.UID);

            return
                ActionHelper.TryAction(action) == BaseAction.ERROR_CODE.SUCCESS &&
                !data.MessageBlocked;
        }

        /// <summary>
        /// The native link is opened before any check, and the SendInvite action runs only when
        /// TryAction allows it. Tracking and the SUCCESS result do not depend on that outcome.
        /// </summary>
        public static BaseAction.ERROR_CODE InviteFriendViaKakao()
        {
            cNative.KakaoLink();
            
            SendInvite action = new SendInvite("1");
            if (ActionHelper.TryAction(action) == BaseAction.ERROR_CODE.SUCCESS)
                ActionHelper.RunAction(action);

            Tracker.SocialAction("Invite_Friend - Kakao");
            return BaseAction.ERROR_CODE.SUCCESS;
        }

        #endregion

        #region 유틸
        /// <summary>
        /// Gated by a WriteShare action built with a null argument.
        /// </summary>
        public static bool CanGameShareViaKakao()
        {
            return ActionHelper.TryAction(new WriteShare(null)) == BaseAction.ERROR_CODE.SUCCESS;
        }
        /// <summary>
        /// The native story share opens first. The WriteShare action runs only if TryAction allows
        /// it, and SUCCESS is returned either way.
        /// </summary>
        public static BaseAction.ERROR_CODE GameShareViaKakao()
        {
            cNative.KakaoStory();
            
            WriteShare action = new WriteShare(null);
            if (ActionHelper.TryAction(action) == BaseAction.ERROR_CODE.SUCCESS) // WriteShare
                ActionHelper.RunAction(action);

            Tracker.SocialAction("Game_Share - Kakao");
            return BaseAction.ERROR_CODE.SUCCESS;
        }

        /// <summary>
        /// Availability is decided by the WriteProud action with a null uid.
        /// </summary>
        public static bool CanGameShareViaFacebook()
        {
            return ActionHelper.TryAction(new WriteProud(null)) == BaseAction.ERROR_CODE.SUCCESS;
        }

        #endregion

        #region 잠금 별 관련

        public static void RunOpenedUnlockPopupAndFillHeart()
        {
            ActionHelper.RunAction(new OpenedUnlockPopupAndFillHeart());
        }

        /// <summary>
        /// Buys the shop item with SKU "unlock_episode" first. The UnlockEpisode action runs only
        /// when the purchase callback reports true, which BuyItemInternal does after the completion
        /// popup is dismissed. If the purchase fails or is declined, the callback is never called.
        /// </summary>
        public static void UnlockEpisodeImmediate(int episodeID, Action<bool> callback)
        {
            LogicHelper.BuyItemWithString("unlock_episode", "에피소드를 해제 하시겠어요?", "에피소드 해제에 성공하였습니다", (buyItemResult) => 
            {
                if (!buyItemResult)
                    return;

                ActionHelper.RunAction(new UnlockEpisode(episodeID), false, (isSuccess) =>
                {
                    // The unlock is tracked only on success, and the caller learns the result
                    // either way.
                    if (isSuccess)
                        Tracker.UnlockWorld(episodeID);

                    if (callback != null)
                        callback(isSuccess);
                }, null);
            });
        }

        #endregion

        #region 메시지 관련

        /// <summary>
        /// Finds the message id by value equality. If no entry matches, FirstOrDefault returns a
        /// default pair whose key is 0, so the action is built with id 0.
        /// </summary>
        public static bool AcceptMessage(Request message)
        {
            int msgId = session.UserState.Messages.Where(x => x.Value.Equals(message)).FirstOrDefault().Key;

            AcceptMessage action = new AcceptMessage(msgId);

            return ActionHelper.RunAction(action) == BaseAction.ERROR_CODE.SUCCESS;
        }
        
        /// <summary>
        /// Looked up the same way as AcceptMessage. The message's Count is passed on to the accept
        /// action.
        /// </summary>
        public static bool AcceptUnlockEpisode(Request message)
        {
            int msgId = session.UserState.Messages.Where(x => x.Value.Equals(message)).FirstOrDefault().Key;

            AcceptUnlockEpisode action = new AcceptUnlockEpisode(msgId, message.Count);
            
            return ActionHelper.RunAction(action) == BaseAction.ERROR_CODE.SUCCESS;
        }
        
        /// <summary>
        /// Same id lookup as AcceptMessage, but the accept is done through AcceptHeartReq.
        /// </summary>
        public static bool AcceptHeartMessage(Request message)
        {
            int msgId = session.UserState.Messages.Where(x => x.Value.Equals(message)).FirstOrDefault().Key;

            AcceptHeartReq action = new AcceptHeartReq(msgId);

            return ActionHelper.RunAction(action) == BaseAction.ERROR_CODE.SUCCESS;
        }
        #endregion

        #region 게임 플레이 관련
        
        /// <summary>
        /// The boost list is projected twice: as ints for the action and as enum names for
        /// tracking. Tracking happens only when RunAction returns SUCCESS.
        /// </summary>
        public static bool GameStart(int level, List<ITEM_TYPE> boostTypes)
        {
            List<int> boosts = boostTypes.Select(x => (int)x).ToList();
            List<string> strBoosts = boostTypes.Select(x => x.ToString()).ToList();


            GameStart action = new GameStart(level, boosts);

            BaseAction.ERROR_CODE ret = ActionHelper.RunAction(action);
            if (ret == BaseAction.ERROR_CODE.SUCCESS)
            {
                Tracker.GameStart(level);
                Tracker.UseBoosts(level, strBoosts);
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// The boost is tracked and true is returned only when the use action succeeds.
        /// </summary>
        public static bool UseBoost(StageState state, ITEM_TYPE type)
        {
            UseBoost action = new UseBoost((int)type);

            if (ActionHelper.RunAction(action) != BaseAction.ERROR_CODE.SUCCESS)
                return false;

            Tracker.UseBoost(state.level, type.ToString());
            
            return true;
        }
        
        /// <summary>
        /// The finish result is read from the action after RunAction returns, so it must stay after
        /// the run. The window model keeps it for the result screen.
        /// </summary>
        public static void GameFinish(StageState state, bool success)
        {
            int level = state.level;
            GameFinish action = new GameFinish(success, level, state.score, state.Star);

            ActionHelper.RunAction(action);

            Tracker.GameFinish(state, success);

            WindowModel.GameFinishResult = action.GetGameFinishResult();
        }

        /// <summary>
        /// Runs without checking the result.
        /// </summary>
        public static void GameSkip(int stage, int count)
        {
            GameSkip action = new GameSkip(stage, count);
            
            ActionHelper.RunAction(action);
        }
        
        /// <summary>
        /// A review is allowed only while the REVIEW counter reads 0. Any nonzero value blocks it.
        /// </summary>
        public static bool CanWriteReview()
        {
            int reviewTimestamp = session.UserState.Counter.GetCounter(Timestamp.ToTimestamp(), CounterTypes.REVIEW);

            if (reviewTimestamp == 0)
                return true;

            return false;
        }
        /// <summary>
        /// The market link opens before the WriteReview action runs, and both are skipped once the
        /// counter is nonzero.
        /// </summary>
        public static void AppReview()
        {
            if (CanWriteReview())
            {
                OUtil.OpenMarketLink();

                ActionHelper.RunAction(new WriteReview());
            }
        }
        #endregion



        #region 결제 관련
        
        /// <summary>
        /// Registers every SKU from the in-app purchase table with billing, each created with false
        /// as its second argument.
        /// </summary>
        public static void InitBilling()
        {
            Dictionary<String, ProjectN.GameData.InAppPurchase.ItemInfo> items = ProjectN.GameData.InAppPurchase.Instance.Items;

            var skus = items.Keys.ToArray();
            var purchaseDatas = skus.Select(sku => PurchaseData.Create(sku, false)).ToList();

            InAppBilling.Initialize(purchaseDatas);
        }

        /// <summary>
        /// Replays purchases that billing still holds as pending through a Payment action with
        /// consume set to true. Confirm is called whatever value the action callback receives, and
        /// a false success flag from billing does nothing.
        /// </summary>
        public static void CheckPendingPurchase()
        {
            InAppBilling.CheckPendingProducts((success, content) =>
            {
                if (success)
                {
                    PurchaseMessage message = LanneRo.Convert.JsonConverter.ToObject<PurchaseMessage>(content);

                    ClientSessionContext session = SessionManager.Session;
                    
                    Payment action = new Payment(message.data, message.sign, true);
                    ActionHelper.RunAction(action, false, (callback_action) =>
                    {
                        InAppBilling.Confirm(message.data);
                    }, null);
                }
            });
        }

        /// <summary>
        /// If billing is unsupported, a popup is shown and the callback is never called. Otherwise
        /// the loading overlay stays up until the Payment action finishes. Confirm and tracking
        /// happen only when the payment action succeeds. A cancelled or failed store purchase
        /// closes the overlay and shows a popup without calling the callback.
        /// </summary>
        public static void BuyProduct(ProjectN.GameData.InAppPurchase.ItemInfo info, bool consume, Action<bool> callback)
        {
            bool canBuy = InAppBilling.IsBillingSupported();

            if (!canBuy)
            {
                WindowManager.Instance.OpenYesPopup("상품 정보를 가져오는 중이에요.\n잠시후 다시 시도해주세요.", null);
                return;
            }

            WindowManager.Instance.OpenLoading();
            
            InAppBilling.Buy(info.SKU, (success, content) =>
            {
                if (success)
                {
                    PurchaseMessage message = LanneRo.Convert.JsonConverter.ToObject<PurchaseMessage>(content);
                    Payment action = new Payment(message.data, message.sign, consume);
                    
                    ActionHelper.RunAction(action, true, (result) =>
                    {
                        if (result)
                        {
                            InAppBilling.Confirm(message.data);
                            Tracker.Payment(info.SKU);
                            Tracker.BuyItem(info.SKU);
                        }

                        WindowManager.Instance.CloseLoading();

                        if (callback != null)
                            callback(result);
                    }, null);
                }
                else
                {
                    WindowManager.Instance.CloseLoading();
                    WindowManager.Instance.OpenYesPopup("구입이 취소 됐어요.", null);
                }
            });
        }

        /// <summary>
        /// An unknown SKU leaves info null, and it is passed on as null.
        /// </summary>
        public static void BuyProduct(String sku, bool consume, Action<bool> callback)
        {
            ProjectN.GameData.InAppPurchase.ItemInfo info = null;
            ProjectN.GameData.InAppPurchase.Instance.Items.TryGetValue(sku, out info);

            BuyProduct(info, consume, callback);
        }

        public static void BuyItem(String sku, Action<bool> callback)
        {
            BuyItemInternal(ProjectN.GameData.Shop.Instance.GetInfo(sku), callback, null, null);
        }
        public static void BuyItem(ProjectN.GameData.Shop.ShopInfo itemInfo, Action<bool> callback = null)
        {
            BuyItemInternal(itemInfo, callback, null, null);
        }

        public static void BuyItemWithString(String sku, String askString, String completeString, Action<bool> callback)
        {
            BuyItemInternal(ProjectN.GameData.Shop.Instance.GetInfo(sku), callback, askString, completeString);
        }

        /// <summary>
        /// A null item turns into an empty SKU for the action. TryActionWithErrorHandler validates
        /// the purchase and shows the error itself, so a failure returns without calling the
        /// callback. Default ask and complete texts are built from the reward name and count only
        /// when the caller passed none.
        /// </summary>
        private static void BuyItemInternal(ProjectN.GameData.Shop.ShopInfo itemInfo, Action<bool> callback, String askString, String completeString)
        {
            var sku = itemInfo == null ? String.Empty : itemInfo.SKU;

            BuyItem action = new BuyItem(sku);

            var buyItemResult = ActionHelper.TryActionWithErrorHandler(action);
            if (buyItemResult != BaseAction.ERROR_CODE.SUCCESS)
                return;
            
            var name = WindowHelper.GetItemNameL10n(itemInfo.RewardItemType);
            var count = itemInfo.RewardCount;

            if (string.IsNullOrEmpty(askString))
                askString = L10n._("{0} {1}개를 구입하시겠어요?", name, count);

            if (string.IsNullOrEmpty(completeString))
                completeString = L10n._("{0} {1}개를 성공적으로 구입했어요!", name, count);

            // Declining the confirmation returns without calling the callback.
            WindowManager.Instance.OpenYesNoPopup(askString, (ok0) =>
            {
                //오케이 아니면 돌아가!
                if (!ok0)
                    return;

                // The item's IsSync flag is passed as the action's second argument. On success,
                // the sound and tracking fire right away, but callback(true) waits until the
                // completion popup is dismissed.
                ActionHelper.RunAction(action, itemInfo.IsSync, (result) =>
                {
                    if (result)
                    {
                        //알림창 처리!
                        WindowManager.Instance.OpenYesPopup(completeString, (ok1) =>
                        {
                            if (callback != null)
                                callback(true);
                        });

                        OOO.PlaySound(SoundType.ui_success);
                        Tracker.BuyItem(sku);
                    }
                    else if (callback != null)
                    { 
                        callback(false);
                    }
                }, null);
            });
        }

        
        public static bool IsCheckedEULA()
        {
            // A missing key reads as 0, and any nonzero stored value counts as accepted.
            return PlayerPrefs.GetInt("player_eula", 0) == 0 ? false : true;
        }

        public static void CheckEULA()
        {
            // Save writes the flag to disk straight away instead of waiting for a normal shutdown.
            PlayerPrefs.SetInt("player_eula", 1);
            PlayerPrefs.Save();
        }

        #endregion

        #region 서버 요청

        /// <summary>
        /// Builds the list of friend UIDs and adds the player's own UID only if it is missing, so
        /// it appears once. The session and action time are set on the action by hand before
        /// ExecuteGameAction runs, and the callback receives both the code and the action.
        /// </summary>
        public static void GetFriendsRank(int stage, Action<BaseAction.ERROR_CODE, BaseAction> actionCallback)
        {
            string myUID = session.UserState.SocialInfo.Uid;

            List<string> uids = session.FriendStates.Values.Select(f => f.UID).ToList();

            if (uids.FindIndex(x => x == myUID) == -1)
                uids.Add(myUID);

            FriendRank action = new FriendRank(stage, uids);
            action.SessionContext = SessionManager.Session;
            action.SessionContext.ActionTime = Timestamp.ToTimestamp();

            ActionHelper.ExecuteGameAction(action, actionCallback);
        }

        public static bool CanDailyReward()
        {
            return ActionHelper.TryAction(new DailyReward()) == BaseAction.ERROR_CODE.SUCCESS;
        }

        /// <summary>
        /// Both handlers passed to RunAction are empty, so the outcome is not reported back to the
        /// caller.
        /// </summary>
        public static void RunDailyReward()
        {
            ActionHelper.RunAction(new DailyReward(), false,
                (r) => {},
                (r) => {}
            );
        }

        public static void RunMessageBlock(bool messageBlock)
        {
            MessageBlock action = new MessageBlock(messageBlock);
            ActionHelper.RunAction(action);
        }

        #endregion

        /// <summary>
        /// Returns the latest At value among stored messages, or -1 when there are no messages or
        /// the Max call throws.
        /// </summary>
        public static int GetLastMessageTime_s()
        {
            Dictionary<int, Request> dict = SessionManager.Session.UserState.Messages;
            
            if (dict == null || dict.Count == 0)
                return -1;

            int ret = 0;
            try
            {   
                ret = dict.Values.Max(x => x.At); 
            }
            catch(Exception )
            {
                return -1;
            }

            return ret;
        }

        /// <summary>
        /// The loading overlay closes before the result is checked. Withdrawal counts as done only
        /// when the error code is Success and the result says Deleted. The guest logout and reload
        /// happen only after the user dismisses the success popup.
        /// </summary>
        public static void Unregister()
        {
            WindowManager.Instance.OpenLoading();

            RequestBridge.RequestUnregister(NetworkBehaviour.Instance.AccessToken, (errorCode, result) => 
            {
                WindowManager.Instance.CloseLoading();

                if (errorCode == ErrorCode.Success && result.Deleted)
                {
                    WindowManager.Instance.OpenYesPopup("게임 탈퇴를 성공하였습니다. 타이틀 화면으로 되돌아갑니다.", (ok) =>
                    {
                        LoginHelper.Logout(SOCIAL.GUEST);
                        GameManager.Instance.Reload();
                    });
                }
                else
                {
                    WindowManager.Instance.OpenYesPopup("게임 탈퇴를 실패하였습니다. 잠시 후 다시 시도하세요.", null);
                }
            });
        }

        /// <summary>
        /// The coupon result is read from the action inside the completion callback, after the
        /// action has run, and passed to the caller together with the success flag.
        /// </summary>
        public static void AcceptCoupon(string couponKey, Action<bool, ProjectN.GameAction.Result.AcceptCouponResult> callback)
        {
            AcceptCoupon action = new AcceptCoupon(couponKey);

            ActionHelper.RunAction(action, true, (result) => 
            {
                if (callback != null)
                    callback(result, action.GetCouponResult());
            });
        }

    }
}
