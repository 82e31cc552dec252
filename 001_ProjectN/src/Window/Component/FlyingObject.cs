using UnityEngine;

using Holoville.HOTween;

namespace ProjectN.UI
{
	/// <summary>
	/// An icon that flies from a board position to its goal counter in the top bar and then goes
	/// away. Straight flies at once; PopUp pops up first.
	/// </summary>
	public class FlyingObject : MonoBehaviour
	{
		private const float flyTime_s = 0.6f;
		private const float popTime_s = 0.2f;

		public enum Types
		{
			Straight,
			PopUp,
		}

		public UISprite sprite;

		/// <summary>
		/// from and to are world positions.
		/// </summary>
		public void begin(Types type, string spriteName, Vector3 from, Vector3 to)
		{
			OOO.Set(this.sprite, spriteName);
			this.transform.position = from;

			float delay = 0f;
			if (type == Types.PopUp)
			{
				this.transform.localScale = Vector3.zero;
				HOTween.To(this.transform, popTime_s, new TweenParms()
					.Prop("localScale", Vector3.one)
					.Ease(EaseType.EaseOutBack));
				delay = popTime_s;
			}

			HOTween.To(this.transform, flyTime_s, new TweenParms()
				.Prop("position", to)
				.Ease(EaseType.EaseInCirc)
				.Delay(delay)
				.OnComplete(() => Destroy(this.gameObject)));
		}
	}
}
