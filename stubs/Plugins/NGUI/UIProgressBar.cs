// Replacement for NGUI's UIProgressBar (NGUI plug-in): keeps a value from 0 to 1, shows it as the fill of its foreground
// sprite, and runs onChange with UIProgressBar.current set when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get { return this.mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (this.mValue == v)
			{
				return;
			}
			this.mValue = v;
			UISprite sprite = this.foregroundWidget as UISprite;
			if (sprite != null)
			{
				sprite.fillAmount = v;
			}
			UIProgressBar previous = current;
			current = this;
			try
			{
				EventDelegate.Execute(this.onChange);
			}
			finally
			{
				current = previous;
			}
		}
	}
}
