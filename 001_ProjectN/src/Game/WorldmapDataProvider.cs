/*
 * Keeps one WorldmapData in a static field, built on first access from the JSON text asset at
 * Worldmap/mapDef; later reads return the cached instance until LoadFromLocalData runs again.
 */
using UnityEngine;

using LanneRo.Convert;


namespace ProjectN.Game {
    public static class WorldmapDataProvider {

        private static WorldmapData worldmapData = null;
        public static WorldmapData WorldmapData {
            get {
                return GetWorldmapData();
            }
        }

        public static WorldmapData GetWorldmapData() {
            if (worldmapData == null) {
                Load();
            }
            return worldmapData;
        }

        public static void LoadFromLocalData() {
            // Clearing first means a missing asset, which leaves json null and throws below, keeps
            // the cache null so the next access retries.
            worldmapData = null;
            TextAsset json = Resources.Load("Worldmap/mapDef") as TextAsset;
            worldmapData = JsonConverter.ToObject<WorldmapData>(json.text);
        }

        public static void LoadFromOnlineData() {
        }

        public static void Load() {
            LoadFromLocalData();
        }


    }
}
