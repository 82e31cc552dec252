using UnityEngine;

namespace ProjectN.Window
{
	/// <summary>
	/// A stage button of the world map: its stars, whether it can be pressed, the mark of the
	/// stage being played now, and the 1-based stage number on its label (the click handler reads
	/// the stage from that label).
	/// </summary>
	[RequireComponent(typeof(OUIButton), typeof(StageIDStore))]
	public class StageButton : MonoBehaviour
	{
		public UILabel number;
		public UISprite star0;
		public UISprite star1;
		public UISprite star2;
		public UISprite currentMark;

		public void SetStar(int numStar)
		{
			OOO.Active(this.star0, numStar > 0);
			OOO.Active(this.star1, numStar > 1);
			OOO.Active(this.star2, numStar > 2);
		}

		/// <summary>
		/// Called whenever the button is placed on a stage, so the label is set here too.
		/// </summary>
		public void SetEnable(bool enabled, bool isCurrent)
		{
			OOO.Set(this.number, GetComponent<StageIDStore>().IDData + 1);
			OOO.Enable(GetComponent<OUIButton>(), enabled);
			OOO.Active(this.currentMark, isCurrent);
		}
	}
}
