/*
 * Refills hearts to MaxHeart once per unlock gate when its unlock popup opens, e.g. Heart 2 of
 * MaxHeart 5 gains 3.
 */
namespace ProjectN.GameAction
{
    public class OpenedUnlockPopupAndFillHeart : BaseAction
    {
        public OpenedUnlockPopupAndFillHeart()
        { }

        public override ERROR_CODE Try()
        {
            return ERROR_CODE.SUCCESS;
        }

        public override ERROR_CODE Run()
        {
            var result = Try();
            if (result != ERROR_CODE.SUCCESS)
                return result;

            var state = SessionContext.UserState;

            //이미 열었던거 다시 열지 못한다 차단~
            if (state.Episode.LastOpenedUnlockPopupIndex != state.Episode.LastUnlockIndex)
            {
                //부족한 하트는 채워준다
                if (state.Heart < state.MaxHeart)
                    state.RewardItem(Consts.ITEM_TYPE.HEART, state.MaxHeart - state.Heart);
            }
            // Recorded even when no refill was needed, so reopening at the same gate grants
            // nothing.
            state.Episode.LastOpenedUnlockPopupIndex = state.Episode.LastUnlockIndex;

            return ERROR_CODE.SUCCESS;
        }
    }
}
