// Replacement for NGUI's UIButton (NGUI plug-in): a clickable object; the "OnClick" message (a tap, see UICamera.Click)
// runs its onClick delegates with UIButton.current set, unless the button is disabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] protected bool mIsEnabled = true;
	[SerializeField] protected string mNormalSprite;

	public virtual bool isEnabled
	{
		get { return this.enabled && this.mIsEnabled; }
		set { this.mIsEnabled = value; }
	}

	// The sprite shown while the button rests; setting it changes the button's own sprite.
	public string normalSprite
	{
		get
		{
			if (this.mNormalSprite == null)
			{
				UISprite sprite = this.ButtonSprite();
				return sprite != null ? sprite.spriteName : null;
			}
			return this.mNormalSprite;
		}
		set
		{
			this.mNormalSprite = value;
			UISprite sprite = this.ButtonSprite();
			if (sprite != null)
			{
				sprite.spriteName = value;
			}
		}
	}

	UISprite ButtonSprite()
	{
		UISprite sprite = this.GetComponent<UISprite>();
		return sprite != null ? sprite : this.GetComponentInChildren<UISprite>();
	}

	protected virtual void OnClick()
	{
		if (!this.isEnabled)
		{
			return;
		}
		UIButton previous = current;
		current = this;
		try
		{
			EventDelegate.Execute(this.onClick);
		}
		finally
		{
			current = previous;
		}
	}
}
