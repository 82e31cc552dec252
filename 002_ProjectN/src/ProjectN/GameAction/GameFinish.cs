/*
 * Settles a played stage: Try rejects stages still locked, and Run grants coins by outcome and
 * stars and, on success, records the best score and stars and, on the first clear, advances the
 * current stage and grants a heart. The granted amounts are returned as a GameFinishResult.
 */
using ProjectN.State.SubState;
using ProjectN.GameAction.Result;

namespace ProjectN.GameAction
{
    [Action(typeof(GameFinishResult))]
    public class GameFinish : BaseAction
    {
        protected bool Success;
        protected int Stage;
        protected int Score;
        protected int Star;

        public GameFinish(bool success, int stage, int score, int star) 
            : base(success,stage,score,star)
        {
            Success = success;
            Stage = stage;
            Score = score;
            Star = star;
        }
       
        public override ERROR_CODE Try()
        {
            var episodeState = this.SessionContext.UserState.Episode;

            if (!episodeState.IsStageUnlock(Stage))
                return ERROR_CODE.CORRECT_INCAPABLE_STAGE;

            return ERROR_CODE.SUCCESS;
        }

        public override ERROR_CODE Run()
        {
            var result = Try();

            if (result != ERROR_CODE.SUCCESS)
                return result;

            var userState = this.SessionContext.UserState;
            var episodeState = this.SessionContext.UserState.Episode;

            var coinValue = GetRewardCoin(Success, Star);

            int heartValue = 0;
            if (Success)
            {
                if (!episodeState.IsClearedStage(Stage))
                {
                    // The advance stops at an unlock gate: if UnlockCondition[LastUnlockIndex] is
                    // 16, clearing stage 15 leaves CurrentStage as it was.
                    if ((Stage + 1) != episodeState.UnlockCondition[episodeState.LastUnlockIndex])
                        episodeState.CurrentStage = Stage + 1;

                    // Clamps to the last stage; clearing stage 115 would otherwise set 116.
                    if (episodeState.CurrentStage >= Consts.StageCount)
                        episodeState.CurrentStage = Consts.StageCount;

                    // A heart only on the first clear; replays grant coins alone.
                    heartValue = 1;
                }

                //Score 기록
                if (episodeState.GetScore(Stage) < Score)
                    episodeState.SetScore(Stage, Score);

                //Star 기록
                if (episodeState.GetStar(Stage) < Star)
                    episodeState.SetStar(Stage, Star);
            }

            //보상하고 (아래 지급은 report로도 가능. 여기선 그대로 지급)
            if (userState.Heart < userState.MaxHeart)
                userState.RewardItem(Consts.ITEM_TYPE.HEART, heartValue);
            // The heart above is skipped at MaxHeart, while coins are always granted, including 50
            // for a failed game.
            userState.RewardItem(Consts.ITEM_TYPE.COIN, coinValue);

            var rewardResult = new GameFinishResult();
            rewardResult.RewardHeart = heartValue;
            rewardResult.RewardCoin = coinValue;

            SetExtraResult(rewardResult);

            return ERROR_CODE.SUCCESS;
        }

        public GameFinishResult GetGameFinishResult()
        {
            return ExtraResult as GameFinishResult;
        }
        
        /// <summary>
        /// Failure pays 50; success pays 80, 100 or 150 for 1, 2 or 3 stars, and any other star
        /// count pays 0.
        /// </summary>
        protected int GetRewardCoin(bool success, int star)
        {
            if (!success)
                return 50;

            switch (star)
            {
                case 1: return 80;
                case 2: return 100;
                case 3: return 150;
            }
            return 0;
        }
    }
}
