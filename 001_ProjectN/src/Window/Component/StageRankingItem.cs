/*
 * One row of a stage friend ranking: rank, score, name, profile picture and a send-heart button.
 * Setup decides from the uid whether the row is the player's own or a friend's, and only friend
 * rows show the button. UpdateState sets the button's look from one of three cases: a heart can be
 * sent now, the friend blocks messages, or a cooldown is running. During a cooldown a coroutine
 * refreshes the remaining time each second and calls UpdateState when it ends. OnHeart asks for
 * confirmation, sends the heart and then refreshes the button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

using Social;
using Session= ProjectN.Session;
using State	= ProjectN.State;
using Helper = ProjectN.Helper;
using Galnovik;
using Consts= ProjectN.Consts;


namespace ProjectN.Window.Component
{
	public class StageRankingItem : ScrollListItem
	{
		[SerializeField]
		public UILabel				Ranking;
		[SerializeField]
		public UILabel				Score;
		[SerializeField]
		public UILabel				NameLbl;
		[SerializeField]
		public UITexture			ProfileImage;
		[SerializeField]
		public UISprite				ButtonSprite;
		[SerializeField]
		public UIButton				SendHeart;
		[SerializeField]
		public UILabel				ButtonText;

		protected Session.ClientFriendState			friend;

		/// <summary>
		/// 가장 최근에 로드 완료된 이미지의 URL
		/// 즉 누구의 URL로 로드한건지 체크하기 위한 용도로 사용
		/// </summary>
		protected string lastUrl;

		public void Setup(StageRankingUI.RankUnit rank, string myUID)
		{
			string uid = rank.uid;

			// Any uid other than the player's is treated as a friend and looked up; the player's
			// own row uses the session's picture.
			bool isFriend = myUID != uid;
			if (isFriend)
			{
				friend = Helper.SocialHelper.GetFriendData(uid);
			}

			// lastUrl records the newest request, so the load callback below ignores a picture
			// that finishes for an earlier setup of this reused row.
			string url = lastUrl = isFriend ? friend.ImageUrl : SessionManager.Session.SocialUserData.ImageUrl;

			NameLbl.Set(Helper.SocialHelper.GetFriendName(uid));

			Score.Set(rank.score.ToString("#,##0"));
			Ranking.Set(rank.rank);

			SendHeart.Active(isFriend);

			OOO.Load(url, (resUrl, resTex) =>
			{
				if (lastUrl == resUrl)
				{
					ProfileImage.Set(resTex);
					ProfileImage.TweenAlpha(0.0f, 1.0f, 1.0f);
				}
			});

			if (isFriend)
			{
				UpdateState();
			}
		}

		public void SetupNull()
		{
			NameLbl.Set(Helper.WindowHelper.GetDeveloperName());
			Score.Set("no score");
			Ranking.Set("-");

			SendHeart.Active(false);

			// A late load from an earlier setup of this recycled row is ignored.
			lastUrl = null;
			ProfileImage.Set(Helper.WindowHelper.GetBasicPicture());
		}

		public void UpdateState()
		{
			// Stopping coroutines first keeps at most one countdown running whenever the state is
			// refreshed.
			StopAllCoroutines();

			bool canSend = Helper.LogicHelper.CanSendMessage(Consts.MESSAGE_TYPE.HEART, friend.UID);
			if (canSend)
			{
				ButtonText.Set(String.Empty);
				SendHeart.Enable(true);
				ButtonSprite.Set("rank_send_heart1");
			}
			else if (friend.MessageBlocked)
			{
				ButtonText.Set(String.Empty);
				SendHeart.Enable(false);
				ButtonSprite.Set("rank_send_heart3");
			}
			else
			{
				// The button text is left for the countdown to fill.
				SendHeart.Enable(false);
				ButtonSprite.Set("rank_send_heart2");

				StartCoroutine(UpdateStateRemainTime());
			}
		}

		private IEnumerator UpdateStateRemainTime()
		{
		    while (true)
		    {
				int second = Helper.LogicHelper.GetSendMessageLeftTimeSeconds(Consts.MESSAGE_TYPE.HEART, this.friend.UID);
                if (second > 0)
				{
                    ButtonText.Set(OUtil.Time2HHMMSS(second));
                    yield return new WaitForSeconds(1.0f);
				}
				else
				{
					// Once the cooldown is over, the state is recomputed. UpdateState stops this
					// coroutine and may start a new one, so this one breaks out right after.
					UpdateState();
					yield break;
				}
			}
		}

		public void OnHeart()
		{
			string fname = friend.Name;
			WindowManager.Instance.OpenYesNoPopup(L10n._("{0} 님에게 하트를 보내시겠어요?", fname), (ok) =>
			{
				if (ok == false) return;

                Helper.LogicHelper.RunSendHeart(friend.UID, (res) =>
                {
					if (res)
					{
						WindowManager.Instance.Toast.AddHeart(L10n._("{0} 님에게 하트를 보냈어요.", fname));
					}

					// Refreshing even on failure lets the button show the new cooldown or the
					// current availability.
					UpdateState();
                });
			});
		}
	}
}
