namespace ProjectN.Packet.Request
{
    /// <summary>
    /// Base of every request body sent to the server.
    /// </summary>
    public class BaseRequest
    {
    }
}
