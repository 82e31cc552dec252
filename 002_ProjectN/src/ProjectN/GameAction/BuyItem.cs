/*
 * Shop purchase by SKU: the constructor looks the item up in Shop, Try checks the currency to be
 * consumed, and Run either defers synced items to the server or consumes and rewards locally.
 */
using ProjectN.GameData;

namespace ProjectN.GameAction
{
    public class BuyItem : BaseAction
    {
        protected string SKU;
        protected ProjectN.GameData.Shop.ShopInfo item;

        public BuyItem(string sku)
            :base(sku)
        {
            SKU = sku;

            // An unknown SKU leaves item null, so RunOnServer is false and Try returns
            // USEITEM_NOT_FOUND_SKU.
            ProjectN.GameData.Shop.Instance.Items.TryGetValue(sku, out item);
        }

        public override bool RunOnServer
        {
            get
            {
                if (item == null)
                    return false;
                return item.IsSync;
            }
        }

        public override ERROR_CODE Try()
        {
            if (item == null)
                return ERROR_CODE.USEITEM_NOT_FOUND_SKU;

            if(!SessionContext.UserState.TryConsumeItem(item.ConsumeItemType,item.ConsumeCount))
                return FindNotEnoughErrorCodeByItemType(item.ConsumeItemType);

            return ERROR_CODE.SUCCESS;
        }

        public override ERROR_CODE Run()
        {
			//기본적으로 구매 시도해보고
			ERROR_CODE result = Try();
			if (result != ERROR_CODE.SUCCESS)
				return result;

            // Synced items stop here with the user state untouched; the server settles the
            // purchase.
            if (RunOnServer)
                return ERROR_CODE.WAIT_FOR_RESPONSE;

            return RunInternal();
        }

        /// <summary>
        /// Consumes first and rewards only if consumption succeeded, so a shortfall grants nothing.
        /// </summary>
        protected ERROR_CODE RunInternal()
        {
            var userState = SessionContext.UserState;

            //소비처리하고
            if (!userState.ConsumeItem(item.ConsumeItemType, item.ConsumeCount))
                return FindNotEnoughErrorCodeByItemType(item.ConsumeItemType);

            //지급처리하고
            userState.RewardItem(item.RewardItemType,item.RewardCount);

            return ERROR_CODE.SUCCESS;
        }
    }
}
