using ProjectN.Window;
using ProjectN.Packet.Response;

namespace ProjectN.Session
{
	public class SocialUserState
	{

		public class SocialUIdWithToken
		{
			public string Uid;
			public string Token;
		}

		public string Uid { get; set; } //SNS ID (페이스북 ID, google ID, etc...)
		public string Name { get; set; }
		public string ImageUrl { get; set; }
		public string Token { get; set; } // OAuth 토큰 ... 로그인 시 저장되는 토큰, 공유 할 때 갱신한다.
		public bool MessageBlocked { get; set; } //SNS 메시지 블락 여부
		public bool IsLogined { get; set; } //SNS로그인 되었는가?


		public SocialUserState()
		{
			IsLogined = false;
		}

		/// <summary>
		/// Marks the user as logged in. Nothing in this type sets IsLogined back to false.
		/// </summary>
		public void Renew(string uid, string token, string name, string imageUrl, bool messageBlocked)
		{
			Uid = uid;
			Token = token;
			Name = name;
			ImageUrl = imageUrl;
			MessageBlocked = messageBlocked;

			IsLogined = true;
		}
	}
}
