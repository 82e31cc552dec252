/*
 * Shows the stage-cleared screen for the StageState in args[0]. It fills the title with the stage
 * number counted from 1, the score with thousands separators, the coin reward, a clear bonus shown
 * only when hearts were rewarded, the stars and the friend ranking. The sounds, the star tween and
 * the ranking load start in TweenFin, after the opening tween. Retry and Next each queue a
 * window-manager trigger and then close.
 */
using UnityEngine;
using ProjectN.Game;
using ProjectN.Window;
using Galnovik;
using ProjectN.Window.Component;
using ProjectN.GameAction.Result;

namespace ProjectN
{
    namespace Window
    {
        public class ResultWindow : Window
        {
            public UILabel Title;
            public UILabel ScoreLbl;
            public UILabel CoinLbl;

            public ProjectN.Window.Component.StarsUI starsUI;
            public StageRankingUI RankingUI;

            public GameObject ClearBonusObj;

            protected int level;

            public override void Show(params System.Object[] args)
            {
                base.Show(args);

                StageState state = (StageState)args[0];

                SetData(state);
            }

            private void SetData(StageState state)
            {
                OOO.Set(Title, Galnovik.L10n.Format("스테이지 {0} 성공!", state.level + 1));
                // "#,##0" groups thousands and always shows at least one digit. For example,
                // 1234567 becomes 1,234,567 and 0 stays 0; the separator follows the current
                // culture.
                OOO.Set(ScoreLbl, state.score.ToString("#,##0"));

                GameFinishResult result = WindowModel.GameFinishResult;
                // ClearBonusObj is visible only when RewardHeart is above zero.
                OOO.Active(ClearBonusObj, result.RewardHeart > 0);           
                OOO.Set(CoinLbl, result.RewardCoin);
                
                if (starsUI != null)
                {
                    starsUI.Setup(state.Star);
                }

                RankingUI.Init(state.level);
            }

            public override void TweenFin()
            {
                base.TweenFin();

                OOO.PlaySound(SoundType.stage_win_outro);
                OOO.PlaySound(SoundType.stage_win_voice);

                // The stars are set up in SetData during Show, and their tween plays only once the
                // window has finished opening.
                if (this.starsUI)
                {
                    starsUI.ShowTween();
                }

                if (RankingUI)
                {
                    RankingUI.BeginLoadFriendRank();
                }
            }

            public void OnRetryButtonClicked()
            {
                WindowManager.Instance.EventQueue.SendTrigger(WindowManager.WindowTrigger.RetryStageClicked);
                Close();
            }

            public void OnNextButtonClicked()
            {
                WindowManager.Instance.EventQueue.SendTrigger(WindowManager.WindowTrigger.NextStageStartClicked);
                Close();
            }
        }
    }
}
