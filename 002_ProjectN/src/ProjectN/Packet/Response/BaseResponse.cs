namespace ProjectN.Packet.Response
{
    public class BaseResponse
    {
        /// <summary>
        /// Server clock in Unix seconds when the answer was made.
        /// </summary>
        public int ServerTime { get; set; }
    }
}
