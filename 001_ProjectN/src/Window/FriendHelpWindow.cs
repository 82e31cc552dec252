/*
 * Lists friends for help requests in a ScrollList. Setup sorts friends by the user's friendship
 * points toward each, highest first, and then shuffles the lower half. The top half keeps its
 * ranking while the rest come in a varying order. The list widget reads each row from
 * friendDataList by index.
 */
using System.Collections.Generic;
using Extension;
using ProjectN.Helper;
using ProjectN.Session;
using ProjectN.Window.Component;

namespace ProjectN.Window
{
    public class FriendHelpWindow : Window
    {
        public ScrollList FriendsList;

        private List<ClientFriendState> friendDataList;
      
        public override void Show(params object[] args)
        {
            base.Show();
            
            Setup();
        }

        private void Setup()
        {
            friendDataList = SocialHelper.GetFriendList();
            Dictionary<string, int> fsp = SessionManager.Session.UserState.FriendshipPoint;
            friendDataList.Sort((f1, f2) =>
            {
                int point1 = 0, point2 = 0;
                // TryGetValue leaves the out value at 0 on a miss, so friends missing from
                // FriendshipPoint rank as 0 points.
                fsp.TryGetValue(f1.UID, out point1);
                fsp.TryGetValue(f2.UID, out point2);
                // Negating the comparison sorts in descending order.
                return point1.CompareTo(point2) * -1;
            });          
            if (friendDataList.Count > 1)
            {
                // With 5 friends, half is 2, so indices 2 to 4 are shuffled; with an odd count the
                // extra friend lands in the shuffled part.
                int half = friendDataList.Count / 2;
                List<ClientFriendState> second = friendDataList.GetRange(half, friendDataList.Count - half);
                // GetRange returns a copy, so the shuffled half is put back in place of the lower
                // half.
                second.Shuffle(1);
                friendDataList.RemoveRange(half, second.Count);
                friendDataList.AddRange(second);
            }

            FriendsList.Init(friendDataList.Count, (item, index) =>
            {
                FriendsListItem widgetItem = item as FriendsListItem;
                if (widgetItem)
                {
                    widgetItem.Setup(friendDataList[index]);
                }
            });
        }
    }
}
