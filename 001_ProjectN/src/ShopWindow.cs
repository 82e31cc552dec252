/*
 * Runs the shop, with one tab per item type; each tab fills a fixed set of item slots or gift
 * slots from the purchase and shop catalogues. Show selects the starting tab from args[0] and sets
 * the banner text for the current language. SelectTab builds the tab's list, switches between the
 * item and gift pages, shows or hides the ask-heart and ask-gift buttons and the banner, and
 * highlights the matching tab. A buy press goes to BuyProduct by sku when the slot has no info,
 * and to BuyItem otherwise. Heart and gift requests open GuestModeWindow1 for guests and a request
 * window for everyone else.
 */
using UnityEngine;
using ProjectN.Window.Component;
using System;
using static ProjectN.GameData.InAppPurchase;
using System.Linq;
using Galnovik;
using static ProjectN.GameData.Shop;
using ProjectN.GameData;
using ProjectN.Helper;
using System.Collections.Generic;
using Social;

namespace ProjectN
{
    namespace Window
    {
        /// <summary>
        /// Store with tabs for gems, keys, hearts and gifts; args[0] is the starting ITEM_TYPE.
        /// </summary>
        public class ShopWindow : Window
        {
            /// <summary>
            /// Slots are filled by index. A list longer than the array is cut off, and slots past
            /// the end of the list get SetupNull.
            /// </summary>
            public ShopItemUI[] itemUI;
            public ShopGiftUI[] gIftUI;
            public ShopTabUI[] tabs;
            public GameObject itemPage;
            public GameObject giftPage;
            public OUIButton askHeart;
            public OUIButton askGift;
            public OUILabel bannerLbl;

            public override void Show(params System.Object[] args)
            {
                // args is not passed on to base.Show. args[0] must be a Consts.ITEM_TYPE.
                base.Show();

                Consts.ITEM_TYPE type = (Consts.ITEM_TYPE)args[0];

                this.SelectTab(type);

                this.SetupBanner();
            }

            /// <summary>
            /// Shows the gift page and hides the item page. Slot i gets itemList[i] when it exists
            /// and SetupNull otherwise; for example, 6 slots and 4 gifts leave the last 2 empty.
            /// </summary>
            private void SetGiftUI(List<GiftInfo> itemList)
            {
                OOO.Active(this.giftPage, true);
                OOO.Active(this.itemPage, false);

                int total = gIftUI.Length;
                for (int i = 0; i < total; ++i)
                {
                    if (itemList.Count > i)
                    {
                        gIftUI[i].Setup(itemList[i]);
                    }
                    else
                    {
                        gIftUI[i].SetupNull();
                    }
                }
            }

            /// <summary>
            /// Hides the gift page and passes fontSize to every filled slot. Empty slots get
            /// SetupNull, as in SetGiftUI.
            /// </summary>
            private void SetItemUI(List<ShopInfo> itemList, int fontSize)
            {
                OOO.Active(this.giftPage, false);
                OOO.Active(this.itemPage, true);
                
                int total = itemUI.Length;
                for (int i = 0; i < total; ++i)
                {
                    if (itemList.Count > i)
                    {
                        itemUI[i].Setup(itemList[i], fontSize);
                    }
                    else
                    {
                        itemUI[i].SetupNull();
                    }
                }
            }

            /// <summary>
            /// Same slot filling as the ShopInfo overload, for the other list element type.
            /// </summary>
            private void SetItemUI(List<ItemInfo> itemList, int fontSize)
            {
                OOO.Active(this.giftPage, false);
                OOO.Active(this.itemPage, true);

                int total = itemUI.Length;
                for (int i = 0; i < total; ++i)
                {
                    if (itemList.Count > i)
                    {
                        itemUI[i].Setup(itemList[i], fontSize);
                    }
                    else
                    {
                        itemUI[i].SetupNull();
                    }
                }
            }

            /// <summary>
            /// CASH lists in-app products of cash type by Count ascending. COIN and HEART list shop
            /// items by RewardCount ascending. PACKAGE1 lists gifts by Cash descending, so the most
            /// expensive comes first. Any other type changes no slots but still updates the
            /// buttons, banner and tabs below.
            /// </summary>
            public void SelectTab(Consts.ITEM_TYPE type)
            {
                switch (type)
                {
                    case Consts.ITEM_TYPE.CASH:

                        SetItemUI(InAppPurchase.Instance.Items.Values
                            .Where(x => { return x.ItemType == Consts.ITEM_TYPE.CASH; })
                            .OrderBy(x => x.Count).ToList(), 42);
                        break;

                    case Consts.ITEM_TYPE.COIN:

                        SetItemUI(Shop.Instance.Items.Values
                            .Where(x => { return x.RewardItemType == Consts.ITEM_TYPE.COIN; })
                            .OrderBy(x => x.RewardCount).ToList()
                            , 32);
                        break;

                    case Consts.ITEM_TYPE.PACKAGE1:

                        this.SetGiftUI(Shop.Instance.GiftItems.Values.OrderByDescending(x => x.Cash).ToList());                        
                        break;

                    case Consts.ITEM_TYPE.HEART:

                        SetItemUI(Shop.Instance.Items.Values
                            .Where(x => { return x.RewardItemType == Consts.ITEM_TYPE.HEART; })
                            .OrderBy(x => x.RewardCount).ToList()
                            , 42);
                        break;
                }

                // Only the heart tab shows the heart request button, and only the gift tab shows
                // the gift request button. The banner is hidden on the gift tab only.
                OOO.Active(this.askHeart, type == Consts.ITEM_TYPE.HEART);
                OOO.Active(this.askGift, type == Consts.ITEM_TYPE.PACKAGE1);
                OOO.Active(this.bannerLbl, type != Consts.ITEM_TYPE.PACKAGE1);

                // A tab is highlighted when its itemType equals the selected type; every other tab
                // is switched off.
                foreach (ShopTabUI tab in this.tabs)
                {
                    tab.SetTab(tab.itemType == type);
                }
            }

            private void SetupBanner()
            {
                // The key joins "ShopBanner" with the current language value, so each language has
                // its own banner entry.
                string key = "ShopBanner" + Galnovik.L10n.language;
                string text = string.Empty;

                // A missing key clears the label instead of keeping the previous text.
                if (WindowModel.ShopBanner.TryGetValue(key, out text))
                {
                    OOO.Set(bannerLbl, text);
                }
                else
                {
                    OOO.Set(this.bannerLbl, string.Empty);
                }
            }

            public void OnBuyItem()
            {
                // The slot is the ShopItemUI on the parent of the pressed button. If the parent
                // has none, the press is ignored.
                ShopItemUI item = OUIButton.current.transform.parent.GetComponent<ShopItemUI>();

                if (item != null)
                {
                    // A slot with no info is bought by its sku through the in-app purchase path.
                    // The success message looks up the same sku in InAppPurchase for its item type
                    // and count.
                    if (item.info == null)
                    {
                        // The callback returns on failure. On success it opens a confirmation
                        // popup without a callback and plays the success sound.
                        LogicHelper.BuyProduct(item.sku, true, (result) =>
                        {
                            if (result == false)
                            {
                                return;
                            }

                            var itemInfo = InAppPurchase.Instance.Get(item.sku);

                            string text = Galnovik.L10n.@_("{0} {1}개를 성공적으로 구입했어요!", WindowHelper.GetItemNameL10n((Consts.ITEM_TYPE)itemInfo.ItemType), itemInfo.Count);

                            WindowManager.Instance.OpenYesPopup(text, null);

                            OOO.PlaySound(SoundType.ui_success);
                        });

                        
                    }
                    else
                    {
                        LogicHelper.BuyItem(item.info);
                    }
                }
            }

            public void OnHeartRequest()
            {
                // Guests get GuestModeWindow1 instead of the heart request list.
                if (SocialHandler.Instance.IsGuestMode)
                {
                    WindowManager.Instance.Open<GuestModeWindow1>();
                }
                else
                {
                    WindowManager.Instance.OpenRequest(Consts.MESSAGE_TYPE.HEART_REQUEST);
                }
            }

            public void OnChangePage()
            {
                // Tab buttons carry ShopTabUI themselves, while buy buttons have their ShopItemUI
                // on the parent. A button without ShopTabUI leaves the tab unchanged.
                ShopTabUI changedTab = OUIButton.current.GetComponent<ShopTabUI>();
                if (changedTab != null)
                {
                    SelectTab(changedTab.itemType); 
                }
            }

            public void OnGiftRequest()
            {
                // Same guest check as OnHeartRequest, opening the gift request list for everyone
                // else.
                if (SocialHandler.Instance.IsGuestMode)
                {
                    WindowManager.Instance.Open<GuestModeWindow1>();
                }
                else
                {
                    WindowManager.Instance.OpenRequest(Consts.MESSAGE_TYPE.GIFT_REQUEST);
                }
            }
        }
    }
}
