/*
 * Scores a clear: 100 per piece, 50 per piece beyond three, and 200 per chain step up to five.
 */
using UnityEngine;

namespace ProjectN.Game
{
    public static class TmpClass
    {
        public static int CalcScore(int count, int chain)
        {
            // Example: count 5 and chain 7 give 500 + 50*2 + 200*5 = 1600.
            return 100 * count + 50 * Mathf.Max(count - 3, 0) + 200 * Mathf.Min(chain, 5);
        }
    }
}
