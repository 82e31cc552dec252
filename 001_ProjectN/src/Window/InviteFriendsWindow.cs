/*
 * Lists people who are not yet friends so they can be invited, with a search filter, reward tiers
 * and a progress bar toward the next tier. Show loads fullData once and copies it into
 * searchedData, which the scroll list reads. OnSearch replaces searchedData with a filtered list
 * and tells the list to redraw. Show leaves the list empty, and TweenFin fills it after the
 * window's open tween.
 */
using static ProjectN.Consts;
using Galnovik;
using ProjectN;
using ProjectN.GameData;
using ProjectN.Helper;
using ProjectN.Session;
using ProjectN.State;
using ProjectN.Window.Component;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Timestamp = ProjectN.Helper.Timestamp;

namespace ProjectN.Window
{
    public class InviteFriendsWindow : Window
    {
        public UISlider Slider;
        public UILabel SliderText;
        public UIInput SearchText;
        public ScrollList FriendsList;
		public InviteRewardUI[] RewardUI;
		
		protected List<ClientNonFriendState> searchedData;
		protected List<ClientNonFriendState> fullData;

        //*================================================================================
        public InviteFriendsWindow()
        {
        }

        //*================================================================================
        public override void Show(params object[] args)
        {
            base.Show();

			// 목록
			fullData = SocialHelper.GetNonFriendList();
			// ToList makes a separate list, so clearing searchedData in OnSearch leaves fullData
			// intact.
			searchedData = fullData.ToList();

			// 보상 정보
			var rewardList = Invite.Instance.RewardMap;
			// Fills only as many reward slots as both the UI and the map have, in the map's
			// enumeration order; any extra UI slots are left untouched.
			int min = Math.Min(RewardUI.Length, rewardList.Count);
			int index = 0;
			foreach( var kv in rewardList)
			{
				if(index >= min) break;
				RewardUI[index].Setup(kv.Key, kv.Value);
				index++;
			}

			// 스크롤 리스트
			FriendsList.Init(0, null);
			
			// 슬라이더
			UpdateSlider();
        }
		
		//*================================================================================
		public override void TweenFin ()
		{
			base.TweenFin ();

			// The item callback reads the searchedData field when an item is drawn, so after
			// OnSearch swaps in a new list the same callback shows the filtered entries.
			FriendsList.Init(searchedData.Count,(item, index) => {
				var friend = item as InviteFriendItem;
                if (friend)
                    friend.Setup(searchedData[index]);
            });
		}

        //*================================================================================
		public void UpdateSlider()
		{
			var rewardList = Invite.Instance.RewardMap;
			int inviteCount = SessionManager.Session.UserState.InviteCount;

			// The target is the first reward key above the invite count in the map's order; e.g.
			// keys 5, 10 and 20 with 7 invites give target 10 and a bar at 0.7.
			int target = 0;
			foreach( var kv in rewardList)
			{
				if(kv.Key > inviteCount)
				{
					target = kv.Key;
					break;
				}
			}

			// 모두 보상 수령
			if(target == 0)
			{
	            // A target still at 0 means no key is above the count, so every tier has been
	            // reached and the bar is full.
	            OOO.Set(Slider, 1f);
	            OOO.Set(SliderText, L10n.Format("현재 {0}명을 초대하셨어요.", inviteCount));
			}
			else
			{
	            OOO.Set(Slider, inviteCount / (float)target);
	            OOO.Set(SliderText, L10n.Format("현재 {0}명중 {1}명을 초대하셨어요.", target, inviteCount));
			}
		}
		
        //*================================================================================
		public void OnSearch()
		{
			string s = SearchText.value;
			// This clears the previous filtered list, which is never the same object as fullData.
			searchedData.Clear();
			// Case-insensitive substring match; an empty search matches every name.
			searchedData = fullData
				.Where(x => x.Name.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0)
				.ToList();
			FriendsList.UpdateData(searchedData.Count);
		}

        //*================================================================================
		public void OnClear()
		{
			// This only empties the input; the list keeps its filter until OnSearch runs again.
			SearchText.value = string.Empty;
		}
    }
}
