namespace ProjectN.GameAction
{
    public class GameSkip : BaseAction
    {
        protected int Stage;
        protected int Count;

        public GameSkip(int stage, int count)
            : base(stage, count)
        {
            Stage = stage;
            Count = count;
        }

        public override ERROR_CODE Try()
        {
            return ERROR_CODE.SUCCESS;
        }

        public override ERROR_CODE Run()
        {
            var result = Try();
            if (result != ERROR_CODE.SUCCESS)
                return result;

            return ERROR_CODE.SUCCESS;
        }
    }
}
