/*
 * Pairs a device's OS type with its push token.
 */
namespace ProjectN.State.SubState
{
	public class PushTokenInfo
	{
		public Consts.OS OSType { get; set; }
		public string Token { get; set; }
	}
}
