// Replacement for NGUI's UITexture (NGUI plug-in): a widget showing one texture; keeps the texture (nothing is drawn).
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] protected Texture mTexture;

	public Texture mainTexture
	{
		get { return this.mTexture; }
		set { this.mTexture = value; }
	}

	// Takes the size of the texture.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (this.mTexture != null)
		{
			this.width = this.mTexture.width;
			this.height = this.mTexture.height;
		}
	}
}
