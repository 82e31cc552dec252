/*
 * Mode with no goal: Init keeps nothing, Achieved always returns true and Fail always returns
 * false.
 */
namespace ProjectN.Game.Logic
{

    public class EmptyLogic : ModeLogic
    {
        public EmptyLogic()
        {
        }

        public override void Init(StageLogic stage, BlockContainer container, BlockLogic logic, StageView view, StageState state, StageData data)
        {
        }

        public override bool Achieved(StageState state)
        {
            return true;
        }

        public override bool Fail(StageState state)
        {
            return false;
        }
    }

}
