/*
 * Sets whether the user blocks incoming messages; Try always passes and Run stores the flag in
 * UserState.MessageBlocked.
 */
namespace ProjectN.GameAction
{
    public class MessageBlock : BaseAction
    {
        protected bool IsBlocked;

        public MessageBlock(bool isBlocked) : base(isBlocked)
        {
            IsBlocked = isBlocked;
        }

        public override ERROR_CODE Try()
        {
            return ERROR_CODE.SUCCESS;
        }

        public override ERROR_CODE Run()
        {
            this.SessionContext.UserState.MessageBlocked = IsBlocked;
            
            return ERROR_CODE.SUCCESS;
        }
    }
}
