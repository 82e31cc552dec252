using UnityEngine;

namespace ProjectN.Window
{
	/// <summary>
	/// A friend's picture on the world map at the stage that friend plays.
	/// </summary>
	[RequireComponent(typeof(OUIButton))]
	public class FriendTag : MonoBehaviour
	{
		public UITexture picture;

		public int StageID;
		public string FriendID;

		protected string lastUrl;

		public void SetPicture(string url)
		{
			this.lastUrl = url;
			OOO.Load(url, (resUrl, resTex) =>
			{
				if (this.lastUrl == resUrl)
				{
					OOO.Set(this.picture, resTex);
				}
			});
		}

		/// <summary>
		/// The widgets of the tag take depths from depth on, in their order.
		/// </summary>
		public void SetDepth(int depth)
		{
			UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
			for (int i = 0; i < widgets.Length; i++)
			{
				widgets[i].depth = depth + i;
			}
		}
	}
}
