namespace ProjectN.GameData
{
    /// <summary>
    /// An item and count given as a reward, with the sprite that shows it.
    /// </summary>
    public class Reward
    {
        public Consts.ITEM_TYPE ItemType { get; set; }
        public int Count { get; set; }
        public string Image { get; set; }
    }
}
