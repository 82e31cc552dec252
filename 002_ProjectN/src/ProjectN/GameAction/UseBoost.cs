using ProjectN.GameData;

namespace ProjectN.GameAction
{
    /// <summary>
    /// Uses one boost of the given item type (the int value of Consts.ITEM_TYPE): a pre-game boost
    /// at GameStart or an in-game boost during play.
    /// </summary>
    public class UseBoost : BaseAction
    {
        protected int BoostIndex;

        public UseBoost(int boostIndex)
            : base(boostIndex)
        {
            BoostIndex = boostIndex;
        }

        public override ERROR_CODE Try()
        {
            var item = (Consts.ITEM_TYPE)BoostIndex;
            if (BoostData.Instance.GetBoost(item) == null)
                return ERROR_CODE.INVALID_BOOST_INDEX;

            //쿨타임이 끝난 인게임 부스트는 하나 채워두고
            var userState = SessionContext.UserState;
            userState.Boost.UpdateBoost(item);

            if (!userState.TryConsumeItem(item, 1))
                return ERROR_CODE.USEBOOST_NOT_ENOUGH_GOODS;

            return ERROR_CODE.SUCCESS;
        }

        public override ERROR_CODE Run()
        {
            var result = Try();
            if (result != ERROR_CODE.SUCCESS)
                return result;

            SessionContext.UserState.ConsumeItem((Consts.ITEM_TYPE)BoostIndex, 1);

            return ERROR_CODE.SUCCESS;
        }
    }
}
