namespace ProjectN.Game
{
    /// <summary>
    /// A board cell named by column and row, handed on instead of the block so the cell is
    /// looked up again when it is used.
    /// </summary>
    public class BlockProxy
    {
        public int Column { get; set; }
        public int Row { get; set; }
    }
}
