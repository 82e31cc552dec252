using System.Collections.Generic;

namespace ProjectN.GameData
{
    /// <summary>
    /// The daily stamp rewards, one a day in list order. Filled by GameDataBroker from the
    /// "DailyRewardData" table.
    /// </summary>
    public class DailyRewardData
    {
        public static DailyRewardData Instance { get; internal set; }

        static DailyRewardData()
        {
            Instance = new DailyRewardData();
        }

        public List<Reward> RewardMap { get; set; }

        public DailyRewardData()
        {
            RewardMap = new List<Reward>();
        }

        /// <summary>
        /// Null for an index outside the list.
        /// </summary>
        public Reward GetReward(int index)
        {
            if (index < 0 || index >= RewardMap.Count)
                return null;

            return RewardMap[index];
        }
    }
}
