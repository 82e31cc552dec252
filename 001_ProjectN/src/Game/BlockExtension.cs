/*
 * Color matching: all on either side always matches; otherwise the colors must be equal and not
 * none.
 */
using UnityEngine;

namespace ProjectN.Game
{
    public static class BlockExtension
    {
        public static bool Contain(this Block.Colors color, Block.Colors value)
        {
            if(color == Block.Colors.all || value == Block.Colors.all) {
                return true;
            }

            return color != Block.Colors.none && color == value;
        }
    }
}
