/*
 * Friend ranking query for one stage, run on the server: Try and Run both return WAIT_FOR_RESPONSE
 * and change nothing, and the ranks arrive as a FriendRankResult read through GetFriendRankResult.
 */
using System.Collections.Generic;

using ProjectN.State.SubState;
using ProjectN.GameAction.Result;

namespace ProjectN.GameAction
{
    [Action(typeof(FriendRankResult))]
    public class FriendRank : BaseAction
    {
        /// <summary>
        /// Stage and uid list are kept only in Args.
        /// </summary>
        public FriendRank(int stage, List<string> uids)
            : base(stage, uids) { }

        public override ERROR_CODE Try()
        {
            return ERROR_CODE.WAIT_FOR_RESPONSE;
        }

        public override ERROR_CODE Run()
        {
            return ERROR_CODE.WAIT_FOR_RESPONSE;
        }

        public override bool RunOnServer { get { return true; } }

        public FriendRankResult GetFriendRankResult()
        {
            return this.ExtraResult as FriendRankResult;
        }
    }
}
