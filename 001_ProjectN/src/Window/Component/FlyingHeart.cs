using System;
using UnityEngine;

using Holoville.HOTween;

namespace ProjectN.Window.Component
{
	/// <summary>
	/// The heart that flies from the heart count to the start button when a stage is started.
	/// </summary>
	public class FlyingHeart : MonoBehaviour
	{
		private const float flyTime_s = 0.6f;

		public UISprite heart;

		protected Vector3 from;
		protected Vector3 to;
		protected Action onDone;

		public bool IsPlaying { get; private set; }

		public void Init()
		{
			this.IsPlaying = false;
			OOO.Active(this.heart, false);
		}

		public void Setup(Vector3 from, Vector3 to, Action onDone)
		{
			this.from = from;
			this.to = to;
			this.onDone = onDone;
		}

		/// <summary>
		/// onDone runs when the heart has arrived.
		/// </summary>
		public void Play()
		{
			this.IsPlaying = true;
			OOO.Active(this.heart, true);
			OOO.Position(this.heart, this.from);
			HOTween.To(this.heart.transform, flyTime_s, new TweenParms()
				.Prop("localPosition", this.to)
				.Ease(EaseType.EaseInCirc)
				.OnComplete(() =>
				{
					this.IsPlaying = false;
					OOO.Active(this.heart, false);
					if (this.onDone != null)
					{
						this.onDone();
					}
				}));
		}
	}
}
