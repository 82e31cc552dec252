/*
 * Pairs a queued action with its error code and packed extra result.
 */
using ProjectN.GameAction;

namespace ProjectN.Client.Network.Struct
{
	public class ActionResult {
		public ActionWithCallbackWrapper ActionWithCallback { get; set; }
		public string PackedExtraResult { get; set; }
		public BaseAction.ERROR_CODE ErrorCode { get; set; }
	}
}
