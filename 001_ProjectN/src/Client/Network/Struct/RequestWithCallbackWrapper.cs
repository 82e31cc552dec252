/*
 * Adds the expected response type and an untyped callback to a request wrapper.
 */
using System;
using ProjectN.Packet;

namespace ProjectN.Client.Network.Struct
{
	public class RequestWithCallbackWrapper : RequestWrapper {
		public Type ResponseType { get; set; }
		public Delegate RequestCallback { get; set; }
	}
}
