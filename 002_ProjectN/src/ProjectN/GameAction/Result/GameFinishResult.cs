/*
 * Coins and hearts GameFinish.Run granted, read through GetGameFinishResult.
 */
namespace ProjectN.GameAction.Result
{
    public class GameFinishResult : BaseResult
    {
        public int RewardCoin { get; set; }
        public int RewardHeart { get; set; }
    }
}
