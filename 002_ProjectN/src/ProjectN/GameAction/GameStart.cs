/*
 * Starts a stage: Try refreshes user state, checks that one heart is available and that each
 * requested boost could be used; Run repeats those checks, uses each boost, then consumes the
 * heart and raises LastSeenStage.
 */
using System.Collections.Generic;

namespace ProjectN.GameAction
{
    public class GameStart : BaseAction
    {
        protected int Level;
        protected List<int> Boosts;

        public GameStart(int level, List<int> boosts) :
            base(level, boosts)
        {
            Level = level;
            Boosts = boosts;
        }

        public override ERROR_CODE Try()
        {
            //하트 하나 소비하고..
            SessionContext.UserState.Update(SessionContext.ActionTime);
            var userState = SessionContext.UserState;
            if (!userState.TryConsumeItem(Consts.ITEM_TYPE.HEART, 1, SessionContext.ActionTime))
                return ERROR_CODE.WRONG_NOT_ENOUGH_HEART;

            //모든 액션에 대해 가능함으로 체크하고
            foreach (var boostIndex in Boosts)
            {
                // Each boost is checked by a throwaway UseBoost sharing this session.
                var boostAction = new UseBoost(boostIndex);
                boostAction.SessionContext = this.SessionContext;

                var result = boostAction.Try();
                if (result != ERROR_CODE.SUCCESS)
                    return result;
            }

            return ERROR_CODE.SUCCESS;
        }

        public override ERROR_CODE Run()
        {
            var result = Try();
            if (result != ERROR_CODE.SUCCESS)
                return result;

            //모든 액션에 대해 실제 수행한다.
            foreach (var boostIndex in Boosts)
            {
                var boostAction = new UseBoost(boostIndex);
                boostAction.SessionContext = this.SessionContext;
                result = boostAction.Run();

                // A boost failure returns here before the heart is consumed, with earlier boosts
                // already used.
                if (result != ERROR_CODE.SUCCESS)
                    return result;
            }

            //소비하고
            var userState = this.SessionContext.UserState;
            // The heart is taken last, after every boost succeeded.
            userState.ConsumeItem(Consts.ITEM_TYPE.HEART, 1, SessionContext.ActionTime);

            // LastSeenStage only rises: starting level 3 after 7 leaves it at 7.
            if (userState.Episode.LastSeenStage < Level)
                userState.Episode.LastSeenStage = Level;

            return ERROR_CODE.SUCCESS;
        }
    }
}
