/*
 * Board size and shared constants. The board is Column by Row cells of 85 by 94 units, so the
 * default 7 by 7 board spans 595 by 658. BoardScale shrinks wider boards; for example, 9 columns
 * gives 7/9, about 0.78.
 */
using UnityEngine;

namespace ProjectN.Game
{
	public class BlockConfig
    {
        public static int Column = 7;
        public static int Row = 7;

        public const string BlockPrefabPath = "Game/Block";
        public const string WarpPrefabPath = "Game/Warp";

        public const int Width = 85;
        public const int Height = 94;

        public static int BoardWidth { get { return Width * Column; } }
        public static int BoardHeight { get { return Height * Row; } }
        public static float BoardScale { get { return 7f / Column; } }

        public const int DefaultColumn = 7;
        public const int DefaultRow = 7;

        public const int Match = 3;
        public const int NumLastBonus = 999;

        public const float StickEffectFactor = 0.2f;
        public const float BlockExplodeTimes_s = 0.4f;
    }
}
