using System.Collections;
using UnityEngine;

namespace ProjectN.Game.Logic
{
    public partial class MatchLogic
    {
        /// <summary>
        /// A rainbow mixed with an Auto or Line block: every block of the other block's colour
        /// becomes that special, then they all go off. Works like MixRainbowNormal, with the
        /// conversion between the beams and the blasts.
        /// </summary>
        private IEnumerator MixSpecialRainbow(Block b1, Block b2, Block.Effects effect)
        {
            Block rainbow = b1.Effect == Block.Effects.Rainbow ? b1 : b2;
            Block other = b1.Effect == Block.Effects.Rainbow ? b2 : b1;
            Block.Colors color = other.Color;
            rainbow.Effect = Block.Effects.None;
            rainbow.llock = true;
            rainbow.IsDie = true;

            var targets = container.Where(b => b.Type == Block.Types.block && b.Color.Contain(color) && b.llock == false);
            targets.ForEach(b => b.llock = true);
            BlockAnimation.Swap(b1, b2);
            yield return new WaitForSeconds(AnimationSwapTime_s);

            view.FxLayer.AddCustomEffect(rainbow, "rainbow");
            yield return new WaitForSeconds(0.25f);
            ExplodeBlockForce(rainbow);
            targets.ForEach(b => view.FxLayer.AddRainbowLine(rainbow, b));
            OOO.PlaySound(SoundType.rainbow_hit);
            yield return new WaitForSeconds(0.4f);

            // The other special keeps its own effect and direction; the rest are converted.
            targets.ForEach(b =>
            {
                if (b != other)
                {
                    BlockUtil.ConvertEffect(b, effect, true);
                }
            });
            yield return new WaitForSeconds(0.4f);

            targets.ForEach(b =>
            {
                // Unlock just before exploding, because ExplodeBlock ignores locked blocks.
                b.llock = false;
                ExplodeBlock(b);
            });
            OOO.PlaySound(SoundType.rainbow_die);
        }
    }
}
