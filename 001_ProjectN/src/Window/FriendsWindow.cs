using System.Collections.Generic;
using ProjectN.Helper;
using ProjectN.Session;
using ProjectN.State;
using ProjectN.Window.Component;

namespace ProjectN.Window
{
    /// <summary>
    /// Ranking of friends plus the player, sorted by current stage, furthest first.
    /// </summary>
    public class FriendsWindow : Window
    {
        public ScrollList FriendsList;

        private List<ClientFriendState> fullData;

        public override void Show(params object[] args)
        {
            base.Show();

            fullData = SocialHelper.GetFriendList();

            SocialUserState socialUserState = SessionManager.Session.SocialUserData;
            UserState userState = SessionManager.Session.UserState;
            // The player is added as a friend entry so they appear in their own ranking.
            ClientFriendState me = new ClientFriendState(userState.SocialInfo.Uid);
            me.Renew(socialUserState.Name, socialUserState.Name, socialUserState.ImageUrl, socialUserState.MessageBlocked);
            me.Renew(userState.Episode.CurrentStage, socialUserState.MessageBlocked);
            fullData.Add(me);            

            // Multiplying by -1 reverses the comparison, giving descending order of stage.
            fullData.Sort((a, b) => a.CurrentStage.CompareTo(b.CurrentStage) * -1);
            // The list stays empty while the open tween plays; TweenFin fills it afterwards.
            FriendsList.Init(0);
        }

        public override void TweenFin()
        {
            base.TweenFin();
            
            // Rows are built only after the window finishes opening, using data prepared in Show.
            FriendsList.Init(fullData.Count, (item, index) =>
            {
                FriendsListItem widgetItem = item as FriendsListItem;
                if (widgetItem)
                {
                    widgetItem.Setup(fullData[index]);
                }
            });
        }
    }
}
