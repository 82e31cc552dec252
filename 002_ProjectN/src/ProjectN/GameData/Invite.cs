using System.Collections.Generic;

namespace ProjectN.GameData
{
    /// <summary>
    /// Milestone rewards for inviting friends, keyed by the invite count that earns them, in
    /// ascending order. Filled by GameDataBroker from the "Invite" table.
    /// </summary>
    public class Invite
    {
        public static Invite Instance { get; internal set; }

        static Invite()
        {
            Instance = new Invite();
        }

        public SortedDictionary<int, Reward> RewardMap { get; set; }

        public Invite()
        {
            RewardMap = new SortedDictionary<int, Reward>();
        }

        /// <summary>
        /// Null when reaching this invite count earns nothing.
        /// </summary>
        public Reward GetReward(int inviteCount)
        {
            Reward reward = null;
            RewardMap.TryGetValue(inviteCount, out reward);
            return reward;
        }
    }
}
