/*
 * Shared game constants: the stage total, enums for languages, items, message kinds, platforms and
 * social networks, and time spans in seconds that set cooldowns, refills, daily limits and message
 * expiry.
 */
namespace ProjectN
{
    public class Consts
    {
        /// <summary>
        /// 스테이지 총 개수.
        /// </summary>
        public const int StageCount = 115;
        
        /// <summary>
        /// Values step by ten rather than counting up, so they are fixed codes and not positions.
        /// </summary>
        public enum Language
        {
            Korean = 0,
            Japanese = 10,
            Chinese = 20,
            English = 30,
        }

        /// <summary>
        /// Items are grouped by range: basic currencies below 20, packages in the 20s, boosts from
        /// 100 and the INBOOST set from 200, with NONE at -1.
        /// </summary>
        public enum ITEM_TYPE
        {
            NONE = -1,

            HEART = 0,
            COIN = 1,
            CASH = 2,
            CONTINUE = 10,

            PACKAGE1 = 20,
            PACKAGE2 = 21,
            PACKAGE3 = 22,

            BOOST1 = 100,
            BOOST2 = 101,
            BOOST3 = 102,

            INBOOST1 = 200,
            INBOOST2 = 201,
            INBOOST3 = 202,
            INBOOST4 = 203,
            INBOOST5 = 204,
        };

        /// <summary>
        /// No explicit values, so each member's number is its declaration position, and inserting a
        /// member renumbers every one after it.
        /// </summary>
        public enum MESSAGE_TYPE
        {
            INVITE,
            HEART,
            PROUD,
            SHARE,
            REVIEW,
            UNLOCK_REQUEST,
            UNLOCK_RESPONSE,
            HEART_REQUEST,
            GIFT,
            GIFT_REQUEST,
        };
        
        public const int WriteReviewRewardDiamond = 10;

        public enum OS 
        {
            ANDROID,
            IOS,
            PLAYER,
        };

        public enum SOCIAL 
        {
            SELF,
            GUEST = SELF, // the client's name for the game's own (guest) account
            KAKAO,
            FACEBOOK,
            GOOGLEPLAY,
            NAVER,
        }

        /// <summary>
        /// Seconds per unit: DD is 24 × 3600 = 86400 and WW is 7 × 86400 = 604800.
        /// </summary>
        public const int SS = 1;
        public const int MM = 60;
        public const int HH = 3600;
        public const int DD = 86400;
        public const int WW = 604800;

        public const int HeartFreeInterval = HH;   // 무료하트 아이템들 주는 주기
        /// <summary>
        /// Written as 1800 seconds, that is 30 minutes.
        /// </summary>
        public const int HeartRefillInterval = 1800;
        public const int DailyRewardInterval = DD;
        public const int DailyRewardResetInterval = DD * 3; // 매일보상 리셋까지 며칠간 보상을 받지 않아야 하는지..

        public const int InviteDayLimit = 20;       // 하루 동안 초대 횟수
        public const int HeartSendDayLimit = 50;
        public const int ProudDayLimit = 50;
        public const int ProudInterval = 6 * HH;
        public const int ShareRewardDayLimit = 100;
        public const int InviteInterval = 24 * HH;
        public const int HeartSendInterval = 4 * HH;
        public const int HeartRequestInterval = 4 * HH;
        public const int UnlockRequestInterval = 6 * HH;
        public const int GiftRequestInterval = 10 * HH;
        /// <summary>
        /// 5 × 86400 = 432000 seconds.
        /// </summary>
        public const int MessageExpireSecs = 5 * DD;

        public const int ReviewLimit = 1;       // 정수일 때만 사용 가능. 디버그용 -1 테스트 하지마!!
    }; 
}
