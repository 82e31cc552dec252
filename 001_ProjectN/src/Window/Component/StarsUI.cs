/*
 * Shows up to three stars and pops them in. Setup shows the first numStar sprites at zero scale.
 * ShowTween, called after Setup, grows each shown star to full size over 0.3 s with an
 * overshooting ease, starting at 0, 0.2 and 0.4 s.
 */
using UnityEngine;
using ProjectN;
using Galnovik;

namespace ProjectN.Window.Component
{
	public class StarsUI : MonoBehaviour {

		[SerializeField]
		public UISprite star0;
		[SerializeField]
		public UISprite star1;
		[SerializeField]
		public UISprite star2;

		protected int NumStar;

		public void Setup(int numStar)
		{
			NumStar = numStar;

			star0.Active(numStar > 0);
			star1.Active(numStar > 1);
			star2.Active(numStar > 2);

			star0.Scale(0.0f);
			star1.Scale(0.0f);
			star2.Scale(0.0f);
		}

		public void ShowTween()
		{
			if (star0 && NumStar > 0)
				Holoville.HOTween.HOTween.To(star0.transform, 0.3f, "localScale", Vector3.one, false, Holoville.HOTween.EaseType.EaseOutBack, 0.0f);
			if (star1 && NumStar > 1)
				Holoville.HOTween.HOTween.To(star1.transform, 0.3f, "localScale", Vector3.one, false, Holoville.HOTween.EaseType.EaseOutBack, 0.2f);
			if (star2 && NumStar > 2)
				Holoville.HOTween.HOTween.To(star2.transform, 0.3f, "localScale", Vector3.one, false, Holoville.HOTween.EaseType.EaseOutBack, 0.4f);
		}
	}
}
