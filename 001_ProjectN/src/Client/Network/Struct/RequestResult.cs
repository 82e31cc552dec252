/*
 * Bundles a request with its error code and raw result text.
 */
namespace ProjectN.Client.Network.Struct
{
	public class RequestResult
	{
		public RequestWithCallbackWrapper Request { get; set; }
		public ErrorCode ErrorCode { get; set; }
		public string Result { get; set; }
	}
}
