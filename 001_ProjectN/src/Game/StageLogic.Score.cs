/*
 * Adds points to the stage state, shows a coloured floating score at the scoring spot and advances
 * the chain counter. The grid-cell and block overloads both funnel into the position-based one,
 * which does the work.
 */
using UnityEngine;
using static ProjectN.Window.WindowModel;
using static ProjectN.Consts;

namespace ProjectN.Game
{
    public partial class StageLogic
    {
        /// <summary>
        /// The grid-cell overload converts the cell to a world position and always uses the
        /// gradient for colour a.
        /// </summary>
        public void AddScore(MatchingTypes type, int col, int row, int score)
        {
            AddScore(type, BlockUtil.Unit2Pos(col, row), score, Block.Colors.a);
        }

        // 통합 형식으로 변환하는 과정.
        public void AddScore(MatchingTypes type, Block block, int num)
        {
            // Special matches pass chain 0 to TmpClass.CalcScore instead of the running chain, and
            // below they also leave the chain unchanged.
            int chain = (type == MatchingTypes.Special) ? 0 : state.chain;
            int score = TmpClass.CalcScore(num, chain);
            AddScore(type, block.transform.position, score, block.Color);
        }

        public void AddScore(MatchingTypes type, Vector3 pos, int score, Block.Colors blockColor)
        {
            // Mix matches add no score, show nothing and leave the chain as it is.
            if (type == MatchingTypes.Mix)
            {
                return;
            }

            state.score += score;

            Color color0 = Color.white;
            Color color1 = Color.white;

            switch (blockColor)
            {
                case Block.Colors.a:
                    color0 = OOO.ParseColor(251, 159, 0);
                    color1 = OOO.ParseColor(255, 229, 107);
                    break;
                case Block.Colors.b:
                    color0 = OOO.ParseColor(30, 114, 243);
                    color1 = OOO.ParseColor(51, 224, 255);
                    break;
                case Block.Colors.c:
                    color0 = OOO.ParseColor(255, 70, 20);
                    color1 = OOO.ParseColor(254, 143, 61);
                    break;
                case Block.Colors.d:
                    color0 = OOO.ParseColor(108, 181, 17);
                    color1 = OOO.ParseColor(198, 225, 63);
                    break;
                case Block.Colors.e:
                    color0 = OOO.ParseColor(203, 61, 227);
                    color1 = OOO.ParseColor(250, 112, 255);
                    break;
                default:
                    color0 = Color.white;
                    color1 = Color.white;
                    break;
            }

            // Drag scores appear at once, while every other type shows its number after 0.3
            // seconds.
            float delay = (type == MatchingTypes.Drag) ? 0.0f : 0.3f;
            view.FxLayer.AddScore(pos, score, delay, color0, color1);

            // Each scoring call except Special raises the chain by one. GenericMatching sets it
            // back to 0 when the move ends.
            if (type != MatchingTypes.Special)
            {
                state.chain++;
            }
        }

    }
}
