/*
 * Carries one action's id, its BaseAction error code and an extra result string that the caller
 * packs.
 */
using ProjectN.GameAction;

namespace ProjectN
{
    namespace State
    {
        public class ActionExecuteResult
        {
            public int ActionId { get; set; }
            public BaseAction.ERROR_CODE RunResult { get; set; }
            public string PackedExtraResult { get; set; }
        }
    }
}
