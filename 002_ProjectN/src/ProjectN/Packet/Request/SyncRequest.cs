using System.Collections.Generic;

namespace ProjectN.Packet.Request
{
    public class SyncRequest : BaseRequest
    {
        public List<ActionWrapper> Actions { get; set; }
        public string AccessToken { get; set; }
        /// <summary>
        /// Highest action id the previous sync answered.
        /// </summary>
        public int LastReadActionId { get; set; }

        public SyncRequest()
        {
        }
    }
}
