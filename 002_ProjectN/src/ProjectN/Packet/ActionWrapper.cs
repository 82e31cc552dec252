/*
 * Action record holding a name, an argument list, an execution time and an id, with a shallow copy
 * method.
 */
using System.Collections.Generic;

namespace ProjectN.Packet
{
    public class ActionWrapper
    {
        public string ActionName { get; set; }
        public List<object> Args { get; set; }
        public int ExecuteTime { get; set; }

        public int ActionId { get; set; }

        public ActionWrapper Clone()
        {
            // The copy is shallow, so the clone and the original share one Args list.
            return (ActionWrapper) MemberwiseClone();
        }
    }
}
