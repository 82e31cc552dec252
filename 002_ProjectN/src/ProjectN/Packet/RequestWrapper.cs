using ProjectN.Packet.Request;

namespace ProjectN.Packet
{
    /// <summary>
    /// A request body and the endpoint name it is posted to (login, unregister).
    /// </summary>
    public class RequestWrapper
    {
        public BaseRequest Request { get; set; }
        public string Name { get; set; }
    }
}
