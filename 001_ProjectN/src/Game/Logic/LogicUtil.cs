/*
 * Decides whether two block effects may combine: either is Rainbow, or both have an effect.
 */
namespace ProjectN.Game.Logic
{
    public static class LogicUtil
    {
        public static bool IsMixDrag(Block.Effects e1, Block.Effects e2)
        {
            return e1 == Block.Effects.Rainbow || e2 == Block.Effects.Rainbow || (e1 != Block.Effects.None && e2 != Block.Effects.None);
        }
    }
}
