/*
 * Base for stage-goal modes; each subclass receives stage references and level data through Init.
 */
namespace ProjectN.Game.Logic
{

    public abstract class ModeLogic : BaseLogic
    {
        public abstract void Init(StageLogic stage, BlockContainer container, BlockLogic logic,
            StageView view, StageState state, StageData data);
    }

}
