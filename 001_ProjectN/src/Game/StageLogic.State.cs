/*
 * Stores collect-material progress, combines the score, bomb and mode checks into stage success
 * and failure tests, and lets the tutorial gate drags.
 */
using static ProjectN.Consts;

namespace ProjectN.Game
{
    public partial class StageLogic
    {
        ////////////// stage bind / update 가 한쌍이 되지않아서
        public void BindMaterial(Block.Types type, int current, int goal)
        {
            // Bind must run for a type before UpdateMaterial, because the update reads the goal
            // stored here.
            state.CurVolumeType[type] = current;
            state.EndVolumeType[type] = goal;

            view.TopBar.BindMaterialType(type, current, goal);
        }

        public void UpdateMaterial(Block.Types type, int value)
        {
            state.CurVolumeType[type] = value;

            view.TopBar.UpdateMaterialUI(type, value, state.EndVolumeType[type]);
        }
        /////////////

        public bool CanDrag(int col, int row)
        {
            return tutorialLogic.CanDrag(col, row);
        }

        // 목표 달성 하였는가?
        public bool Achieved(StageState state)
        {
            // Success needs all three checks to pass.
            return scoreLogic.Achieved(state) && bombLogic.Achieved(state) && modeLogic.Achieved(state);
        }

        // 실패 했는가?
        public bool Fail(StageState state)
        {
            // Failure needs any one of the three; evaluation stops at the first that reports it.
            return scoreLogic.Fail(state) || bombLogic.Fail(state) || modeLogic.Fail(state);
        }

        // 튜토리얼 진행중인가?
        public bool InTutorial
        {
            get
            {
                // Reports false while no tutorial logic exists, which is the case before InitLogic
                // runs.
                return tutorialLogic != null ? tutorialLogic.InTutorial() : false;
            }
        }
    }
}
