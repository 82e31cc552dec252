using UnityEngine;

using Holoville.HOTween;
using TweenType = ProjectN.Game.WorldmapData.MapAniObj.TweenType;

/// <summary>
/// A sprite of the world map that moves by itself (shakes, bounces, fades) as its map data says.
/// </summary>
public class UITweenSprite : UISprite
{
	private Tweener tweener;

	public void ApplyTween(TweenType type, bool play)
	{
		StopTween();

		TweenParms parms = new TweenParms().Loops(-1, LoopType.Yoyo);
		float duration = 0.5f;
		switch (type)
		{
			case TweenType.None:
				return;

			case TweenType.Shake:
				parms.Prop("localPosition", new Vector3(4f, 0f, 0f), true);
				duration = 0.1f;
				break;

			case TweenType.ShakeSolidObject:
				parms.Prop("localPosition", new Vector3(2f, 0f, 0f), true);
				duration = 0.05f;
				break;

			case TweenType.ShakeRange2:
				parms.Prop("localPosition", new Vector3(8f, 0f, 0f), true);
				duration = 0.2f;
				break;

			case TweenType.ShakeLikeTree:
				parms.Prop("localScale", new Vector3(1.05f, 1f, 1f));
				duration = 1.0f;
				break;

			case TweenType.BounceHardly:
				parms.Prop("localScale", new Vector3(1f, 1.1f, 1f));
				break;

			case TweenType.BounceSoftly:
				parms.Prop("localScale", new Vector3(1f, 1.05f, 1f));
				duration = 1.0f;
				break;

			case TweenType.Opacity:
				parms.Prop("alpha", 0.3f);
				duration = 1.0f;
				break;

			case TweenType.VerticalPull:
				parms.Prop("localPosition", new Vector3(0f, 10f, 0f), true);
				break;
		}

		object target = type == TweenType.Opacity ? (object)this : (object)this.transform;
		this.tweener = HOTween.To(target, duration, parms);
		if (!play)
		{
			this.tweener.Pause();
		}
	}

	/// <summary>
	/// Ends the motion and puts scale and alpha back; the position is set again on reuse.
	/// </summary>
	public void StopTween()
	{
		if (this.tweener != null)
		{
			this.tweener.Kill();
			this.tweener = null;
		}
		this.transform.localScale = Vector3.one;
		this.alpha = 1f;
	}
}
