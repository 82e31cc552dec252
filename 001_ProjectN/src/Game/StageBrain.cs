using System.Collections;

namespace ProjectN.Game
{
    /// <summary>
    /// One stage's flow, run by StageController.OneStage: BeginBrain, then UpdateBrain until the
    /// stage ends, then EndBrain.
    /// </summary>
    public interface StageBrain
    {
        void Init(StageState state, StageData data, StageLogic logic, StageView view);

        IEnumerator BeginBrain();

        IEnumerator UpdateBrain();

        IEnumerator EndBrain();
    }
}
