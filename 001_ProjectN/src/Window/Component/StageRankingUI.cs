/*
 * Panel showing a stage's friend ranking. Init stores the level and shows either the social login
 * prompt (for guests) or a loading indicator. BeginLoadFriendRank then requests the friends' ranks
 * and passes a successful result to Setup. Setup filters, orders and numbers the entries, picks at
 * most six rows around the top and the player, and fills the row items. OnLogin signs in with
 * Google Play and, on success, switches to the loading state and starts the same load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Session = ProjectN.Session;
using Consts = ProjectN.Consts;
using State = ProjectN.State;
using Helper = ProjectN.Helper;
using Galnovik;
using GA = ProjectN.GameAction;
using Social;
using System.Linq;

namespace ProjectN.Window.Component
{
	public class StageRankingUI : MonoBehaviour
	{
		public StageRankingItem[] RankItemList;

		public List<RankUnit> rank;

		[SerializeField]
		public UIScrollView RankScrollView;

        [SerializeField]
		public GameObject loading;

        [SerializeField]
        public GameObject SocialLogin;

		[SerializeField]
		public GameObject RankList;

		protected int Level;

		public void Init(int level)
		{
			Level = level;

			if (MonoSingleton<SocialHandler>.Instance.IsGuestMode)
			{
				SetupGuestMode();
			}
			else
			{
				SetupSocialMode();
			}

			RankList.Active(false);
		}

		public void BeginLoadFriendRank()
		{
			if (MonoSingleton<SocialHandler>.Instance.IsGuestMode)
			{
				return;
			}

			Helper.LogicHelper.GetFriendsRank(Level, (result, action) =>
			{
				if (result == GA.BaseAction.ERROR_CODE.SUCCESS)
				{
					var friendRankAction = action as GA.FriendRank;
					if (friendRankAction != null)
					{
						Setup(friendRankAction.GetFriendRankResult().Ranks);
					}
				}
			});
		}

		private void SetupGuestMode()
		{
			SocialLogin.Active(true);
			loading.Active(false);
		}

		private void SetupSocialMode()
		{
			SocialLogin.Active(false);
			loading.Active(true);
		}

		private void Setup(List<State.SubState.RankState> friendRank)
		{
			// A result that arrives while the panel is inactive is dropped.
			if (!OUtil.GetActive(this.gameObject))
			{
				return;
			}

            loading.Active(false);

			var ranks = new List<RankUnit>();

            if (friendRank != null)
            {
				foreach (var nowRank in friendRank)
				{
					// Entries with zero or negative scores are left out.
					if (nowRank.score > 0)
						ranks.Add(new RankUnit(nowRank, 0));
				}
            }

			// Highest score comes first. Tied entries get consecutive numbers in whatever order
			// the sort leaves them.
			ranks.Sort((a, b) => b.score - a.score);
			var rank = 0;
			foreach (var now in ranks)
			{
				now.rank = rank + 1;
				++rank;
			}

			var myUid = SessionManager.Session.UserState.SocialInfo.Uid;
			var myIndex = ranks.FindIndex(x => x.uid == myUid);
			var rankCount = ranks.Count;

			// A player in the top five, or absent (index -1), sees the first six entries.
			// Otherwise the rows are the top three plus the entry above the player, the player and
			// the one below. With 10 entries and the player at index 7, the rows are indices 0, 1,
			// 2, 6, 7 and 8; at index 9, only 8 and 9 follow the top three.
			if (myIndex < 5)
			{
				ranks = ranks.GetRange(0, Mathf.Min(6, rankCount));
			}
			else
			{
				ranks = ranks.GetRange(0, 3).Concat(ranks.GetRange(myIndex - 1, Mathf.Min(3, rankCount - myIndex + 1))).ToList();
			}

			this.rank = ranks;

			RankList.Active(true);

			if (RankScrollView != null)
			{
				RankScrollView.ResetPosition();
			}

			for (int i = 0; i < RankItemList.Length; ++i)
			{
				if (i < ranks.Count)
				{
					RankItemList[i].Setup(ranks[i], myUid);
				}
				else
				{
					// Rows with no entry show a placeholder.
					RankItemList[i].SetupNull();
				}
			}
		}

	    public void OnLogin()
		{
            Helper.LoginHelper.StartInBackground(Consts.SOCIAL.GOOGLEPLAY, (result) =>
			{
				if (result)
				{
					WindowManager.Instance.OpenYesPopup("로그인 성공");
					SetupSocialMode();
					BeginLoadFriendRank();
				}
			});
		}

		public class RankUnit : State.SubState.RankState
		{
			public RankUnit(State.SubState.RankState state, int rank)
			{
				// Setup passes 0 here and replaces it when it numbers the sorted list.
				this.rank = rank;
				this.score = state.score;
				this.uid = state.uid;
			}

			public int rank { get; set; }
		}
	}
}
