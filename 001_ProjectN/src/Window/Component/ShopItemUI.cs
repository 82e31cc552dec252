/*
 * One shop cell that shows either an in-game-currency product or a store-billed in-app product.
 * The ShopInfo overload keeps info and clears sku. It shows the price in game currency with its
 * icon, plus a struck-through regular price and a sale tag when discounted. The ItemInfo overload
 * keeps sku and clears info, and shows the store's price string with no currency icon. Which of
 * the two fields is set tells which kind of product the cell holds.
 */
using Galnovik;
using Galnovik.Billing;
using ProjectN.GameData;
using UnityEngine;
using Consts = ProjectN.Consts;
using Helper = ProjectN.Helper;
using L10n = Galnovik.L10n;

namespace ProjectN.Window.Component
{
    public class ShopItemUI : MonoBehaviour
    {
        /// <summary>
        /// Horizontal nudge for the price widgets; the regular price applies it twice.
        /// </summary>
        const int ADD_X = -3;

        [HideInInspector] public string sku;
        public ProjectN.GameData.Shop.ShopInfo info;

        [SerializeField]
        public UILabel countLbl;

        [SerializeField]
        public UILabel priceLbl;
        
        [SerializeField]
        public UILabel basisPriceLbl;

        [SerializeField]
        public UILabel bonusLbl;

        [SerializeField]
        public UISprite rewardIcon;

        [SerializeField]
        public UISprite priceIcon;

        [SerializeField]
        public UISprite tagSale;

        public void Setup(ProjectN.GameData.Shop.ShopInfo info, int fontSize)
        {
            this.gameObject.Active(true);
            this.sku = string.Empty;
            this.info = info;

            // The object name is the reward type followed by the count, so it ends in 100 for a
            // count of 100.
            this.Name(info.RewardItemType.ToString() + info.RewardCount.ToString());

            this.countLbl.Set("x " + info.RewardCount.ToString("#,##0"));
            this.countLbl.Size(fontSize);

            this.rewardIcon.Set(Helper.WindowHelper.GetShopIcon(info.SKU));

            this.bonusLbl.Set(string.Format("BONUS {0}%", info.Bonus));
            
            // The regular price and the sale tag appear only when it differs from the actual
            // price.
            this.basisPriceLbl.Active(info.BasisConsumeCount != info.ConsumeCount);
            // [s]...[/s] is NGUI strikethrough markup.
            this.basisPriceLbl.Set(string.Format("[s] {0} [/s]", info.BasisConsumeCount.ToString("#,##0")));

            this.priceLbl.Set(info.ConsumeCount.ToString("#,##0"));
            this.priceIcon.Active(true);
            this.priceIcon.Set(Helper.WindowHelper.GetButtonIcon(info.ConsumeItemType));

            // The price label and the icon sit on either side of the centre. With a 40-wide icon
            // the label goes to x 17, and with a 60-wide label the icon goes to x -33. The icon's
            // position uses the label width read after the label's text is set.
            this.priceLbl.Position(new Vector3(priceIcon.width * 0.5f + ADD_X, 2.0f));
            this.basisPriceLbl.Position(new Vector3(priceIcon.width * 0.5f + ADD_X * 2, 28.0f));
            this.priceIcon.Position(new Vector3(-priceLbl.width * 0.5f + ADD_X, 2.0f));

            this.tagSale.Active(info.BasisConsumeCount != info.ConsumeCount);
        }

        public void Setup(GameData.InAppPurchase.ItemInfo item, int fontSize)
        {
            this.gameObject.Active(true);
            this.sku = item.SKU;
            this.info = null;

            this.Name(item.ItemType.ToString() + item.Count.ToString());

            this.countLbl.Set("x " + item.Count.ToString("#,##0"));
            this.countLbl.Size(fontSize);

            this.rewardIcon.Set(Helper.WindowHelper.GetShopIcon(item.SKU));

            this.bonusLbl.Set(string.Format("BONUS {0}%", item.Bonus));
            
            this.basisPriceLbl.Active(false);

            this.priceLbl.Set(InAppBilling.GetPrice(this.sku));
            this.priceIcon.Active(false);

            // With no icon, the label only takes the -3 offset.
            this.priceLbl.Position(new Vector3(ADD_X, 2.0f));
            
            this.tagSale.Active(false);
        }

        public void SetupNull()
        {
            this.gameObject.Active(false);
        }
    }
}
