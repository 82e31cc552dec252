/*
 * Picks the friend who will receive a chosen gift. Show stores the GiftInfo from args[0], loads
 * and copies the friend list and sets the banner with the gift's localised name, keeping the
 * scroll list empty until TweenFin fills it. OnSearch replaces searchedData with a
 * case-insensitive name filter and updates the list count. The item callback reads that field, so
 * each SendGiftItem gets the current filtered friend together with the same gift.
 */
using UnityEngine;
using static ProjectN.GameData.Shop;
using ProjectN.GameData;
using System.Collections.Generic;
using System.Linq;
using ProjectN.Session;
using ProjectN.Helper;
using ProjectN.Window.Component;

namespace ProjectN
{
    namespace Window
    {
        public class SendGiftTargetSelectWindow : Window
        {
            public ScrollList FriendsList;
            public UIInput SearchText;
            public ShopGiftUI GiftUI;
            public OUILabel BannerLbl;

            private List<ClientFriendState> searchedData;
            private List<ClientFriendState> fullData;

            private GiftInfo giftInfo;

            public override void Show(params object[] args)
            {
                base.Show();

                this.giftInfo = (GiftInfo)args[0];

                this.fullData = SocialHelper.GetFriendList();
                // A separate copy, so the Clear in OnSearch never empties fullData.
                this.searchedData = fullData.ToList();
                
                FriendsList.Init(0, null); 

                // The format string and the gift name are each localised before the name is
                // inserted.
                OOO.Set(BannerLbl, string.Format(Galnovik.L10n.@_("누구에게 <{0}>를 보낼까요?"), Galnovik.L10n.@_(giftInfo.Name)));
            }

            public override void TweenFin()
            {
                base.TweenFin();

                FriendsList.Init(searchedData.Count, (ScrollListItem item, int index) =>
                {
                    SendGiftItem giftItem = item as SendGiftItem;
                    if (giftItem)
                    {
                        giftItem.Setup(searchedData[index], giftInfo);
                    }
                });
            }

            public void OnSearch()
            {
                string inputStr = SearchText.value;
                searchedData.Clear();

                // An empty inputStr matches every name, which is how OnClear restores the full
                // list.
                searchedData = fullData.Where(x => x.Name.IndexOf(inputStr, System.StringComparison.OrdinalIgnoreCase) >= 0).ToList();

                FriendsList.UpdateData(searchedData.Count);
            }

            public void OnClear()
            {
                // The text is cleared and the list refiltered, so every friend shows again.
                SearchText.value = string.Empty;
                OnSearch();
            }
        }
    }
}
