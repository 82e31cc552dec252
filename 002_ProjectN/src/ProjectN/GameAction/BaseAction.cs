/*
 * Common base for every game action. A constructor records its inputs in Args; the caller then
 * sets SessionContext before calling Try, which reports whether the action can apply, or Run,
 * which applies it and in the subclasses here calls Try first. RunOnServer marks actions whose
 * outcome the server settles, and an action may leave a typed result in ExtraResult through
 * SetExtraResult for its own getter to cast. ERROR_CODE is the shared set of outcomes.
 */
using ProjectN.SessionContext;
using ProjectN.GameAction.Result;

using System.Net.Sockets;

namespace ProjectN.GameAction
{
    public abstract class BaseAction
    {
        /// <summary>
        /// SUCCESS is 1 and EPIC_FAIL 0, WAIT_FOR_RESPONSE is -1 for actions deferred to the
        /// server, and the other codes are grouped by thousands per feature, e.g. the 7000s for the
        /// shop and the 8000s for send limits.
        /// </summary>
        public enum ERROR_CODE
        {
            //성공&실패
            WAIT_FOR_RESPONSE = -1,
            EPIC_FAIL =  0,
            SUCCESS =  1,

            //네트워크
            NETWORK_ERROR =  2,
            TIMEOUT =  3,
            TOKEN_ERROR = 4,

            //쪽지
            OTHER_USER_NOT_FOUND = 100,
            ACTION_NOT_FOUND = 101,
            NOT_SEND_TO_YOURSELF = 102,

            //쪽지 수락
            ACCEPT_MESSAGE_NOT_FOUND = 1000,
            ACCEPT_MESSAGE_OVER_HEART = 1001,

            //결제 
            PAYMENT_VERIFY_FAIL = 2000,
            PAYMENT_DUPLICATED = 2001,
            PAYMENT_RETRY = 2002,

            //플레이
            CORRECT_INCAPABLE_STAGE = 3000,
            WRONG_NOT_ENOUGH_HEART = 5000,

            //로그인
            LOGIN_TOKEN_VERIFY_FAIL = 6000,

            //상점
            USEITEM_NOT_FOUND_SKU = 7000,
            USEITEM_NOT_ENOUGH_GOODS = 7010,
            USEBOOST_NOT_ENOUGH_GOODS = 7020,
            INVALID_BOOST_INDEX = 7030,

            NOT_ENOUGH_HEART = 7040,
            NOT_ENOUGH_COIN = 7050,
            NOT_ENOUGH_BOOST = 7060,
            NOT_ENOUGH_CASH = 7070,
            NOT_ENOUGH_CONTINUE = 7080,

            //보내기
            MARK_SEND_MESSAGE_EXCEED_INVITE = 8000,
            MARK_SEND_MESSAGE_EXCEED_HEART = 8010,

            MARK_SEND_MESSAGE_COOLTIME_INVITE_USER = 8020,
            MARK_SEND_MESSAGE_COOLTIME_HEART_USER = 8030,

            MARK_SEND_MESSAGE_EXCEED_PROUD = 8040,
            MARK_SEND_MESSAGE_EXCEED_PROUD_USER = 8041,

            MARK_SEND_MESSAGE_EXCEED_SHARE = 8050,

            MARK_SEND_MESSAGE_EXCEED_REVIEW = 8060,

            MARK_SEND_MESSAGE_COOLTIME_HEART_REQ = 8070,
            MARK_SEND_MESSAGE_COOLTIME_GIFT_REQ = 8080,
            MARK_SEND_MESSAGE_COOLTIME_UNLOCK_REQ = 8090,

            //친구초대
            FRIEND_INVITE_MESSAGE_BLOCKED = 8500,
            FRIEND_USING_UNSUPPORTED_DEVICE = 8510,

            //도움요청
            UNLOCK_EPISODE_MISMATCH_CURRENT_EPISODE = 9000,
            UNLOCK_EPISODE_NOT_ENOUGH_STAGE = 9002,

            INVALIDATE_REWARD_DATE = 11001,
            INVALIDATE_REWARD_DATA = 11002,

            //Coupon
            COUPON_INVALID = 12000,
            COUPON_EXPIRE_DATE = 12001,
            COUPON_ALREADY_USED = 12002,

        } //  ERROR_CODE

        /// <summary>
        /// Maps a currency that ran short to its error: BOOST1 to BOOST3 give NOT_ENOUGH_BOOST,
        /// while types with no case, such as PACKAGE1 or INBOOST1, fall to
        /// USEITEM_NOT_ENOUGH_GOODS.
        /// </summary>
        public static ERROR_CODE FindNotEnoughErrorCodeByItemType(Consts.ITEM_TYPE itemType)
        {
            switch (itemType)
            {
                case Consts.ITEM_TYPE.HEART: return ERROR_CODE.NOT_ENOUGH_HEART;
                case Consts.ITEM_TYPE.COIN: return ERROR_CODE.NOT_ENOUGH_COIN;
                case Consts.ITEM_TYPE.BOOST1:
                case Consts.ITEM_TYPE.BOOST2:
                case Consts.ITEM_TYPE.BOOST3: return ERROR_CODE.NOT_ENOUGH_BOOST;
                case Consts.ITEM_TYPE.CASH: return ERROR_CODE.NOT_ENOUGH_CASH;
                case Consts.ITEM_TYPE.CONTINUE: return ERROR_CODE.NOT_ENOUGH_CONTINUE;
                default: return ERROR_CODE.USEITEM_NOT_ENOUGH_GOODS;
            }
        }

        /// <summary>
        /// Leaves Args null; DailyReward and OpenedUnlockPopupAndFillHeart construct through this
        /// one.
        /// </summary>
        protected BaseAction() { }

        /// <summary>
        /// Constructor arguments, e.g. GameFinish's four values, are kept in order in Args.
        /// </summary>
        protected BaseAction(params object[] args)
        {
            this.Args = args;
        }

        public abstract ERROR_CODE Try();
        public abstract ERROR_CODE Run();

        public virtual bool RunOnServer { get { return false; } }

        public object[] Args;

        /// <summary>
        /// No constructor sets this; Try and Run read UserState and ActionTime from it, so it must
        /// be assigned first.
        /// </summary>
        public BaseSessionContext SessionContext;

        protected BaseResult ExtraResult;

        protected void SetExtraResult(BaseResult result)
        {
            this.ExtraResult = result;
        }
    }
}
