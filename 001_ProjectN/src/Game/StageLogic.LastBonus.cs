using System.Collections;
using UnityEngine;
using ProjectN.Helper;

namespace ProjectN.Game
{
    public partial class StageLogic
    {
        /// <summary>
        /// After a clear, every move left turns a random plain block into a line block (the moves
        /// label counts down through NumLastBonus), then every special block on the board goes
        /// off, with regen in between, until none is left. Time and Infinity stages get no bonus.
        /// </summary>
        private IEnumerator DoLastBonus()
        {
            if (!StageHelper.NeedLastBonus(state))
            {
                yield break;
            }

            InputLock = true;

            int numBonus = Mathf.Min(state.EndRemainVolume, BlockConfig.NumLastBonus);
            while (state.NumLastBonus < numBonus)
            {
                var blocks = container.Where(b => b.Type == Block.Types.block && b.Effect == Block.Effects.None && b.llock == false);
                if (blocks.Count == 0)
                {
                    break;
                }

                Block block = blocks[Random.Range(0, blocks.Count)];
                BlockUtil.ConvertEffect(block, Block.Effects.Line, true);
                view.FxLayer.AddCustomEffect(block, "blockA");
                state.NumLastBonus++;

                yield return new WaitForSeconds(0.1f);
            }

            while (true)
            {
                var specials = container.Where(b => b.Type == Block.Types.block && b.Effect != Block.Effects.None && b.llock == false);
                if (specials.Count == 0)
                {
                    break;
                }

                foreach (var block in specials)
                {
                    matchLogic.ExplodeBlock(block);
                    yield return new WaitForSeconds(0.1f);
                }

                yield return StartCoroutine(matchLogic.WaitEffectAnimation());
                yield return regenLogic.RunRegen();
            }

            InputLock = false;
        }
    }
}
