/*
 * Wraps a single continue event raised with a fail reason. Reset drops every subscriber at once.
 */
namespace ProjectN.Game
{
    public class StageEvent
    {
        public delegate void ContinueEventHandler(StageLogic.FailReasons reason);

        public event ContinueEventHandler ContinueEvent;

        public void InvokeContinueEvent(StageLogic.FailReasons reason)
        {
            if (ContinueEvent != null) ContinueEvent(reason);
        }

        public void Reset()
        {
            ContinueEvent = null;
        }
    }
}
