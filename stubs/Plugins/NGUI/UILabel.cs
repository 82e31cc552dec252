// Replacement for NGUI's UILabel (NGUI plug-in): a text widget that keeps its text and font size (nothing is drawn).
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] protected string mText = "";
	[SerializeField] protected int mFontSize = 16;

	public virtual string text
	{
		get { return this.mText; }
		set { this.mText = value ?? ""; }
	}

	public int fontSize
	{
		get { return this.mFontSize; }
		set { this.mFontSize = value; }
	}
}
