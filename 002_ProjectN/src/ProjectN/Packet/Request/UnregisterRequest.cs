/*
 * Carries only the session's access token, which identifies the account to unregister.
 */
namespace ProjectN.Packet.Request
{
    public class UnregisterRequest : BaseRequest
    {
        public string AccessToken { get; set; }

        public UnregisterRequest()
        {
        }
    }
}
