using System.Collections.Generic;

namespace ProjectN.GameData
{
    /// <summary>
    /// The boosts in table order: pre-game boosts (ingame false) and in-game boosts (ingame true,
    /// refilled after cooltime_h hours). Filled by GameDataBroker from the "BoostData" table.
    /// </summary>
    public class BoostData
    {
        public class BoostInfo
        {
            public Consts.ITEM_TYPE type { get; set; }
            public string name { get; set; }
            public string image { get; set; }
            public string comment { get; set; }
            /// <summary>
            /// Shop SKU that buys more of this boost.
            /// </summary>
            public string sku { get; set; }
            public bool ingame { get; set; }
            public int cooltime_h { get; set; }
        }

        public static BoostData Instance { get; internal set; }

        static BoostData()
        {
            Instance = new BoostData();
        }

        public List<BoostInfo> Boosts { get; set; }

        public BoostData()
        {
            Boosts = new List<BoostInfo>();
        }

        /// <summary>
        /// Null for an item that is not a boost.
        /// </summary>
        public BoostInfo GetBoost(Consts.ITEM_TYPE type)
        {
            return Boosts.Find(x => x.type == type);
        }

        public List<BoostInfo> GetBoosts()
        {
            return Boosts.FindAll(x => !x.ingame);
        }

        public List<BoostInfo> GetInBoosts()
        {
            return Boosts.FindAll(x => x.ingame);
        }
    }
}
