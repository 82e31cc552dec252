// Replacement for NGUI's UISprite (NGUI plug-in): an atlas sprite widget that keeps its sprite name and fill amount
// (nothing is drawn).
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] protected string mSpriteName = "";
	[SerializeField] protected float mFillAmount = 1f;

	public string spriteName
	{
		get { return this.mSpriteName; }
		set { this.mSpriteName = value; }
	}

	// The shown part of a filled sprite, 0 to 1.
	public float fillAmount
	{
		get { return this.mFillAmount; }
		set { this.mFillAmount = Mathf.Clamp01(value); }
	}
}
