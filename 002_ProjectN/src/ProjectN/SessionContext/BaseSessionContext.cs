/*
 * Settable pair of a user state and an integer action time.
 */
using ProjectN.State;

namespace ProjectN.SessionContext
{
    public class BaseSessionContext
    {
        public UserState UserState { get; set; }

        public int ActionTime { get; set; }
    }
}
