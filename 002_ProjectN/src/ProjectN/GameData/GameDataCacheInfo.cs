using LanneRo.Types;

namespace ProjectN.GameData
{
    /// <summary>
    /// One game-data table as the server ships it: its JSON (the LanneRo form of the table class,
    /// e.g. Shop) and the hash the client sends back to say which version it holds.
    /// </summary>
    public class GameDataCacheInfo
    {
        public int Hash { get; set; }
        public JsonObject Data { get; set; }
    }
}
