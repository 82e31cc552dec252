// Replacement for NGUI's UIPanel (NGUI plug-in): the container that NGUI draws widgets through; keeps depth, alpha and
// the clip region with its offset (a scroll view moves the panel and shifts the offset back, so the clip stays put).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] protected int mDepth = 0;
	[SerializeField] protected float mAlpha = 1f;
	// x, y: centre; z, w: width and height.
	[SerializeField] protected Vector4 mClipRange = Vector4.zero;
	[SerializeField] protected Vector2 mClipOffset = Vector2.zero;

	public int depth
	{
		get { return this.mDepth; }
		set { this.mDepth = value; }
	}

	public float alpha
	{
		get { return this.mAlpha; }
		set { this.mAlpha = Mathf.Clamp01(value); }
	}

	public Vector4 baseClipRegion
	{
		get { return this.mClipRange; }
		set { this.mClipRange = value; }
	}

	public Vector2 clipOffset
	{
		get { return this.mClipOffset; }
		set { this.mClipOffset = value; }
	}

	// The clip region in the panel's space, offset included.
	public Vector4 finalClipRegion
	{
		get
		{
			Vector4 r = this.mClipRange;
			r.x += this.mClipOffset.x;
			r.y += this.mClipOffset.y;
			return r;
		}
	}
}
