/*
 * Sets up one palette button of the stage maker: it loads the block image for its action from the
 * raw-data folder, labels and names the button as index.action, and adds the click callback.
 */
using UnityEngine;
using ProjectN.Game.Logic;

namespace ProjectN.Game.StageMaker
{
	[RequireComponent(typeof(OUIButton))]
	public class StageMakerButton : MonoBehaviour
	{
		public UITexture			image;
		public UILabel				text;

		public Actions				action;
		public OUIButton			button;

		public // join실행 없음
		void Setup(
			int idx
		,	Actions action
		,	EventDelegate.Callback callback
		)
		{
			this.action = action;

			string path = "file://" + Application.dataPath
							+ string.Format("/Rawdata/ingame/{0}.png", "block_" + action)
							;

			// The texture arrives in a callback, so the image may be set after Setup has returned.
			OOO.Load(path, (string url, Texture2D tex) =>
			{
				OOO.Set( image, tex );

				if( image != null )
				{
					image.MakePixelPerfect();
				}
			});

			OOO.Set( text, idx + "." + action );
			OOO.Name( this, idx + "." + action  );

			EventDelegate.Add( button.onClick, callback);
		}
	}

}
