/*
 * Version reply that carries minimum and latest version numbers as integers.
 */
namespace ProjectN.Packet.Response
{
    public class VersionResponse : BaseResponse
    {
        public int MinVersion { get; set; }
        public int LastVersion { get; set; }
        public VersionResponse()
        {
        }
    }
}
