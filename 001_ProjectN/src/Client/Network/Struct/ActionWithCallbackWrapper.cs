/*
 * Adds the local action and its completion callback to the posted action wrapper.
 */
using System;
using ProjectN.Packet;
using ProjectN.GameAction;

namespace ProjectN.Client.Network.Struct
{
	public class ActionWithCallbackWrapper : ActionWrapper {
		public Action<BaseAction.ERROR_CODE, BaseAction> ActionCallback { get; set; }
		public BaseAction Action { get; set; }
	}
}
