/*
 * Lets the player pick friends to send a request of a given message type to. Show stores the type,
 * loads the friend list, copies it into searchedFriends and sets the title and banner text for
 * that type. It starts the scroll list empty; the list is filled only in TweenFin, after the
 * opening tween. Each search replaces searchedFriends and passes the new count to the scroll list,
 * and the item callback set in TweenFin reads the current list and request type.
 */
using UnityEngine;
using System.Collections.Generic;
using ProjectN.Session;
using ProjectN.Helper;
using System.Linq;
using ProjectN.Window.Component;

namespace ProjectN
{
    namespace Window
    {
        public class RequestWindow : Window
        {
            public OUILabel TitleLbl;

            public ScrollList FriendList;
            public UIInput searchText;
            public UISprite serachClear;
            public OUILabel BannerLbl;

            private List<ClientFriendState> friends;
            private List<ClientFriendState> searchedFriends;

            /// <summary>
            /// Set from args[0] in Show and passed to every RequestItem row.
            /// </summary>
            private Consts.MESSAGE_TYPE requestType;

            public override void Show(params object[] args)
            {
                base.Show();
                // args[0] must be a Consts.MESSAGE_TYPE. base.Show is called without the
                // arguments.
                this.requestType = (Consts.MESSAGE_TYPE)args[0];
                friends = SocialHelper.GetFriendList();
                searchedFriends = friends.ToList();

                // Zero items and no callback keep the list empty while the window opens.
                FriendList.Init(0, null);

                switch(this.requestType)
                {
                    case Consts.MESSAGE_TYPE.UNLOCK_REQUEST:
                        OOO.Set(TitleLbl, "잠금 해제 요청");
                        break;
                    case Consts.MESSAGE_TYPE.HEART_REQUEST:
                        OOO.Set(TitleLbl, "하트 요청");
                        break;
                    case Consts.MESSAGE_TYPE.GIFT_REQUEST:
                        OOO.Set(TitleLbl, "선물 조르기");
                        break;
                }

                // Types with no banner text clear the label. The title switch has no default case,
                // so for such types TitleLbl keeps whatever text it had before.
                switch(this.requestType)
                {
                    case Consts.MESSAGE_TYPE.HEART_REQUEST:
                        OOO.Set(BannerLbl, "친구에게 하트를 요청해 보세요.");
                        break;
                    case Consts.MESSAGE_TYPE.GIFT_REQUEST:
                        OOO.Set(BannerLbl, "친구에게 선물을 요청해 보세요.");
                        break;
                    case Consts.MESSAGE_TYPE.UNLOCK_REQUEST:
                        OOO.Set(BannerLbl, "친구에게 열쇠를 요청해 보세요.");
                        break;
                    default:
                        OOO.Set(BannerLbl, string.Empty);
                        break;
                }
            }

            public override void TweenFin()
            {
                base.TweenFin();

                // The lambda reads the searchedFriends field on every call rather than a captured
                // list. That is why UpdateSearchState can replace the field and pass only the new
                // count.
                FriendList.Init(searchedFriends.Count, (ScrollListItem item, int index) =>
                {
                    RequestItem request = item as RequestItem;
                    if(request)
                    {
                        request.Setup(searchedFriends[index], requestType);
                    }
                });
            }

            protected void UpdateSearchState(string value)
            {
                searchedFriends.Clear();

                // Case-insensitive substring match. An empty value matches every name, so OnClear
                // brings back the whole list.
                searchedFriends = friends.Where(x => x.Name.IndexOf(value, System.StringComparison.OrdinalIgnoreCase) >= 0).ToList();

                FriendList.UpdateData(searchedFriends.Count);
            }

            public void OnSearch()
            {
                UpdateSearchState(searchText.value);
            }

            public void OnClear()
            {
                OOO.Set(searchText, string.Empty);
                UpdateSearchState(string.Empty);
            }
        }
    }
}
