/*
 * Lists the player's friends in a scrolling list and narrows it with a search box. Show loads the
 * friend list once into friendDataList. Each search change rebuilds the scroll list from that
 * stored list, either whole when the box is empty or filtered by name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ProjectN.Session;
using ProjectN.Window.Component;

namespace ProjectN
{
    namespace Window
    {
        public class PrideAndGetCoinPopup : Window
        {
            public UIInput SearchInput;
            public ScrollList FriendList;

            List<ClientFriendState> friendDataList;
            List<ClientFriendState> searchDataCache;

            public override void Show(params object[] args)
            {
                base.Show();

                friendDataList = Helper.SocialHelper.GetFriendList();
                setFriendListData(friendDataList);
            }

            /// <summary>
            /// The item lambda captures data, so the list passed here is the one rows read from
            /// until the next call. Rows that are not PrideFriendItem are left untouched.
            /// </summary>
            private void setFriendListData(List<ClientFriendState> data)
            {
                FriendList.Init(data.Count, (ScrollListItem item, int index) =>
                {
                    PrideFriendItem prideItem = item as PrideFriendItem;
                    if (prideItem)
                    {
                        prideItem.Setup(data[index]);
                    }
                });
            }

            public void OnCloseButtonClicked()
            {
                Close();
            }

            public void OnSearchInputChanged()
            {
                if (SearchInput.value.Length == 0)
                {
                    this.setFriendListData(friendDataList);
                }
                else
                {

                    // Case-sensitive substring match on Name. For example, typing "an" keeps
                    // "Dana" but not "Anna".
                    this.searchDataCache = friendDataList.Where(data => data.Name.IndexOf(SearchInput.value) != -1).ToList();

                    this.setFriendListData(searchDataCache);
                }
            }

            public void OnClearInputButtonClicked()
            {
                SearchInput.value = string.Empty;
            }
        }
    }
}
