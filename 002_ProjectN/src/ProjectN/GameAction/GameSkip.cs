namespace ProjectN.GameAction
{
    /// <summary>
    /// Marks Count stages from Stage as cleared without play. No cost is checked here.
    /// </summary>
    public class GameSkip : BaseAction
    {
        protected int Stage;
        protected int Count;

        public GameSkip(int stage, int count)
            : base(stage, count)
        {
            Stage = stage;
            Count = count;
        }

        public override ERROR_CODE Try()
        {
            return ERROR_CODE.SUCCESS;
        }

        public override ERROR_CODE Run()
        {
            var result = Try();
            if (result != ERROR_CODE.SUCCESS)
                return result;

            // Each skipped stage is recorded as a clear with the least result (score 1, one star),
            // and the episode gate stops the skip as it stops a clear in GameFinish.
            var episodeState = this.SessionContext.UserState.Episode;
            // A Count of zero or less skips nothing.
            for (int stage = Stage; stage < Stage + Count && episodeState.IsStageUnlock(stage); stage++)
            {
                // Score 1 is written only for uncleared stages, so an existing score is kept.
                if (!episodeState.IsClearedStage(stage))
                    episodeState.SetScore(stage, 1);
                if (episodeState.GetStar(stage) < 1)
                    episodeState.SetStar(stage, 1);
                // The loop stops at the unlock-condition stage: this stage is recorded, but
                // CurrentStage does not advance past it.
                if ((stage + 1) == episodeState.UnlockCondition[episodeState.LastUnlockIndex])
                    break;
                // CurrentStage never moves backwards and never passes StageCount.
                if (episodeState.CurrentStage < stage + 1)
                    episodeState.CurrentStage = System.Math.Min(stage + 1, Consts.StageCount);
            }

            return ERROR_CODE.SUCCESS;
        }
    }
}
