using System.Collections.Generic;

namespace ProjectN.GameData
{
    /// <summary>
    /// Items sold for in-game goods (BuyItem) and the gift packages, keyed by SKU and by package
    /// type. Filled by GameDataBroker from the "Shop" table.
    /// </summary>
    public class Shop
    {
        public class ShopInfo
        {
            public string SKU { get; set; }
            public Consts.ITEM_TYPE RewardItemType { get; set; }
            public int RewardCount { get; set; }
            public Consts.ITEM_TYPE ConsumeItemType { get; set; }
            public int ConsumeCount { get; set; }
            /// <summary>
            /// Price before a sale; shown struck out when it differs from ConsumeCount.
            /// </summary>
            public int BasisConsumeCount { get; set; }
            public int Bonus { get; set; }
            /// <summary>
            /// Bought on the server (BuyItem waits for the answer).
            /// </summary>
            public bool IsSync { get; set; }
        }

        /// <summary>
        /// A package bought in-app (SKU) that gives hearts, cash and coins at once.
        /// </summary>
        public class GiftInfo
        {
            public string SKU { get; set; }
            public string Name { get; set; }
            public Consts.ITEM_TYPE ItemType { get; set; }
            public int Heart { get; set; }
            public int Cash { get; set; }
            public int Coin { get; set; }
        }

        public static Shop Instance { get; internal set; }

        static Shop()
        {
            Instance = new Shop();
        }

        public Dictionary<string, ShopInfo> Items { get; set; }
        public Dictionary<Consts.ITEM_TYPE, GiftInfo> GiftItems { get; set; }

        public Shop()
        {
            Items = new Dictionary<string, ShopInfo>();
            GiftItems = new Dictionary<Consts.ITEM_TYPE, GiftInfo>();
        }

        /// <summary>
        /// Null for an unknown SKU.
        /// </summary>
        public ShopInfo GetInfo(string sku)
        {
            ShopInfo info = null;
            Items.TryGetValue(sku, out info);
            return info;
        }
    }
}
