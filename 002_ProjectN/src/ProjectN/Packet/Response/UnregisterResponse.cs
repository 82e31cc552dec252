/*
 * Unregister reply whose single flag tells whether deletion happened.
 */
namespace ProjectN.Packet.Response
{
    public class UnregisterResponse : BaseResponse
    {
        public bool Deleted { get; set; }

        public UnregisterResponse() {}
    }
}
