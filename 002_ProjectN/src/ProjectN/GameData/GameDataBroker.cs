using System.Collections.Generic;
using System.IO;
using LanneRo.Convert;

namespace ProjectN.GameData
{
    /// <summary>
    /// Keeps the game-data tables by name ("Shop", "InAppPurchase", "BoostData",
    /// "DailyRewardData", "Invite") and builds the table singletons from them. The server ships
    /// only the tables whose hash differs from GetCache, so Load merges into what is kept.
    /// </summary>
    public static class GameDataBroker
    {
        /// <summary>
        /// File that Save writes the kept tables to and the first GetCache reads back; null keeps
        /// them in memory only.
        /// </summary>
        public static string CacheFile { get; set; }

        private static Dictionary<string, GameDataCacheInfo> cache;

        public static IDictionary<string, GameDataCacheInfo> GetCache()
        {
            if (cache == null)
            {
                cache = new Dictionary<string, GameDataCacheInfo>();
                if (CacheFile != null && File.Exists(CacheFile))
                    cache = JsonConverter.ToObject<Dictionary<string, GameDataCacheInfo>>(File.ReadAllText(CacheFile));
            }

            return cache;
        }

        /// <summary>
        /// Empties the table singletons; the kept tables stay for Load.
        /// </summary>
        public static void Reset()
        {
            Shop.Instance = new Shop();
            InAppPurchase.Instance = new InAppPurchase();
            BoostData.Instance = new BoostData();
            DailyRewardData.Instance = new DailyRewardData();
            Invite.Instance = new Invite();
        }

        /// <summary>
        /// Keeps the given tables in place of those with the same name, then builds every kept
        /// table. Unknown names are kept and not built.
        /// </summary>
        public static void Load(Dictionary<string, GameDataCacheInfo> gameDatas)
        {
            var kept = GetCache();
            if (gameDatas != null)
            {
                foreach (var each in gameDatas)
                    kept[each.Key] = each.Value;
            }

            foreach (var each in kept)
            {
                switch (each.Key)
                {
                    case "Shop": Shop.Instance = JsonConverter.ToObject<Shop>(each.Value.Data); break;
                    case "InAppPurchase": InAppPurchase.Instance = JsonConverter.ToObject<InAppPurchase>(each.Value.Data); break;
                    case "BoostData": BoostData.Instance = JsonConverter.ToObject<BoostData>(each.Value.Data); break;
                    case "DailyRewardData": DailyRewardData.Instance = JsonConverter.ToObject<DailyRewardData>(each.Value.Data); break;
                    case "Invite": Invite.Instance = JsonConverter.ToObject<Invite>(each.Value.Data); break;
                }
            }
        }

        public static void Save()
        {
            if (CacheFile != null)
                File.WriteAllText(CacheFile, JsonConverter.ToJSON(GetCache()));
        }
    }
}
