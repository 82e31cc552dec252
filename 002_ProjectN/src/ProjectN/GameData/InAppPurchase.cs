using System.Collections.Generic;

namespace ProjectN.GameData
{
    /// <summary>
    /// Store products bought with real money (Payment), keyed by SKU. Filled by GameDataBroker
    /// from the "InAppPurchase" table.
    /// </summary>
    public class InAppPurchase
    {
        public class ItemInfo
        {
            public string SKU { get; set; }
            public Consts.ITEM_TYPE ItemType { get; set; }
            public int Count { get; set; }
            public int Bonus { get; set; }
        }

        public static InAppPurchase Instance { get; internal set; }

        static InAppPurchase()
        {
            Instance = new InAppPurchase();
        }

        public Dictionary<string, ItemInfo> Items { get; set; }

        public InAppPurchase()
        {
            Items = new Dictionary<string, ItemInfo>();
        }

        /// <summary>
        /// Null for an unknown SKU.
        /// </summary>
        public ItemInfo Get(string sku)
        {
            ItemInfo info = null;
            Items.TryGetValue(sku, out info);
            return info;
        }
    }
}
