/*
 * Sync reply holding a result code, a list of per-action results and the user state. An expired
 * token is the one failure code.
 */
using System.Collections.Generic;
using ProjectN.State;

namespace ProjectN.Packet.Response
{
    public class SyncResponse : BaseResponse
    {
        public enum SyncResultCode
        {
            SUCCESS = 0,
            EXPIRED_TOKEN = 1,
        }

        public SyncResultCode SyncResult { get; set; }
        public List<ActionExecuteResult> Results { get; set; }

        public UserState UserState { get; set; }

        public SyncResponse()
        {
        }
    }
}
