/*
 * Shows the icon and a two-line description for a stage's mode, taken from descText using the
 * mode's integer value.
 */
using ProjectN.Game;
using ProjectN.GameData;
using ProjectN.Helper;
using ProjectN.Window.Component;
using UnityEngine;

namespace ProjectN.Window
{
    public class GameInfoWindow : Window
    {
        public UISprite icon;
        public OUILabel message0;
        public OUILabel message1;

        /// <summary>
        /// Rows are looked up by (int)ModeType, so the row order has to follow the enum values;
        /// column 0 holds the heading and column 1 the description.
        /// </summary>
        string[,] descText =
        {
            {"별 모으기", "가능한 많은 점수를 올려 별을 획득하세요!"},
            {"젤리 깨기", "모든 젤리를 없애고 가능한 많은 점수를 올려 별을 획득하세요!"},
            {"생쥐 잡기", "얄미운 생쥐를 최대한 놓치지 마세요!"},
            {"제한 시간", "제한 시간 내에 가능한 많은 점수를 올려 별을 획득하세요!"},
            {"곰돌이 구출", "곰돌이를 아래로 빼내어 탈출을 도와주세요!"},
        };

        public override void Show(params object[] args)
        {
            base.Show(args);

            StageData data = (StageData)args[0];
            Setup(data);
        }

        private void Setup(StageData data)
        {
            OOO.Set(icon, WindowHelper.GetGoalIcon(data.ModeType));

            int idx = (int)data.ModeType;
            // A mode value past the last row clears both labels instead of indexing out of range.
            if (descText.GetLength(0) > idx)
            {
                OOO.Set(message0, descText[idx, 0]);
                OOO.Set(message1, descText[idx, 1]);
            }
            else
            {
                OOO.Set(message0, string.Empty);
                OOO.Set(message1, string.Empty);
            }
        }
    }
}
