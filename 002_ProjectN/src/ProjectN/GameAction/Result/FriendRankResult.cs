/*
 * Friend rank entries returned by FriendRank, read through GetFriendRankResult.
 */
using System.Collections.Generic;

using ProjectN.State.SubState;

namespace ProjectN.GameAction.Result
{
    public class FriendRankResult : BaseResult
    {
        public List<RankState> Ranks { get; set; }
    }
}
