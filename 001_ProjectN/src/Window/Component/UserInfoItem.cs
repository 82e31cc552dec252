using UnityEngine;
using ProjectN;
using Consts = ProjectN.Consts;
using Session = ProjectN.Session;
using Helper = ProjectN.Helper;

namespace ProjectN.Window.Component
{
	public class UserInfoItem : MonoBehaviour
	{
		[SerializeField]
		public UITexture	picture;

		[SerializeField]
		public UILabel		username;

		[SerializeField]
		public UILabel		score;

		// The URL of the picture this item waits for; a load of any other one is dropped.
		private string		lastUrl;

		public void SetupNull()
		{
			this.username.Set("-");
			this.lastUrl = null;
			this.picture.Set(null);
		}

		public void SetupFake()
		{
			this.username.Set(Helper.WindowHelper.GetDeveloperName());
			this.lastUrl = null;
			this.picture.Set(Helper.WindowHelper.GetBasicPicture());
		}

		/// <summary>
		/// 현재 순위 및 친구 정보를 세팅
		/// </summary>
		public void Setup(string username, int score, string url)
		{
			this.username.Set(username);
			this.score.Set(score);

			picture.Set(null);
			// Compares against the URL of the latest Setup, so an earlier load that finishes last
			// is dropped.
			this.lastUrl = url;
			OOO.Load(url, (resUrl, resTex) =>
			{
                if (this.lastUrl == resUrl)
				{
					picture.Set(resTex);
					picture.TweenAlpha(0.0f, 1.0f, 1.0f);
				}
			});
		}

		public void Setup(Session.ClientBaseFriendState state)
		{
			if (state == null)
			{
				SetupFake();
			}
			else
			{
				// Score is passed as 0 because this overload has no score to show.
				Setup(state.Name, 0, state.ImageUrl);
			}
		}
	}
}
