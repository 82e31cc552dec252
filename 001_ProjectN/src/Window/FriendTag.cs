using UnityEngine;

namespace ProjectN.Window
{
	/// <summary>
	/// A friend's picture on the world map at the stage that friend plays.
	/// </summary>
	[RequireComponent(typeof(OUIButton))]
	public class FriendTag : PlayerTag
	{
		public int StageID;
		public string FriendID;
	}
}
