/*
 * Shows the stage-failed screen for the StageState in args[0]: the stage number counted from 1,
 * the fail reason read from the scene's StageLogic, the coin reward from
 * WindowModel.GameFinishResult, and the friend ranking for that level. The fail sound and the
 * ranking load wait for TweenFin. Retry sends a trigger through the window manager's event queue
 * and then closes.
 */
using UnityEngine;
using ProjectN.GameAction.Result;
using ProjectN.Window;
using ProjectN.Game;
using ProjectN.Window.Component;
using Galnovik;
using ProjectN.GameData;

namespace ProjectN
{
    namespace Window
    {
        public class ResultFailWindow : Window
        {
            public OUILabel Header;
            public OUILabel failReason;
            public UILabel CoinLbl;
            public StageRankingUI RankingUI;

            public override void Show(params System.Object[] args)
            {
                base.Show(args);

                StageState state = (StageState)args[0];

                Setup(state);
            }

            public override void TweenFin()
            {
                base.TweenFin();

                OOO.PlaySound(SoundType.stage_fail_voice);
                
                if(RankingUI)
                {
                    RankingUI.BeginLoadFriendRank();
                }
            }

            private void Setup(StageState state)
            {
                // state.level counts from 0, so level 0 is shown as stage 1.
                OOO.Set(Header, Galnovik.L10n.Format("스테이지 {0} 실패!", state.level + 1));

                // A StageLogic must exist in the scene. FindObjectOfType returns null otherwise,
                // and the next line then throws.
                StageLogic logic = FindObjectOfType<StageLogic>();

                OOO.Set(failReason, OUtil.ConvertFailReason2Text(logic.failReason));

                GameFinishResult gameResult = WindowModel.GameFinishResult;

                OOO.Set(CoinLbl, gameResult.RewardCoin);

                // The ranking is initialised here; loading the friend ranks starts later, in
                // TweenFin.
                RankingUI.Init(state.level);
            }

            public void OnRetry()
            {
                WindowManager.Instance.EventQueue.SendTrigger(WindowManager.WindowTrigger.RetryStageClicked);
                Close();
            }

            public void OnClose()
            {
                Close();
            }
        }
    }
}
