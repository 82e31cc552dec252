/*
 * Holds the process-wide message broker, set once through Init, that send and accept actions
 * append messages to.
 */
using ProjectN.GameData;
using ProjectN.SessionContext;

namespace ProjectN
{
    public static class Domain
    {
        public static void Init(BaseMessageBroker messageBroker)
        {
            MessageBroker = messageBroker;
        }

        public static BaseMessageBroker MessageBroker { get; private set; }
    }
}
