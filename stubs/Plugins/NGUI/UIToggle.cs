// Replacement for NGUI's UIToggle (NGUI plug-in): a check box or, with a group number, one of a set of radio buttons;
// a tap flips it; a change runs onChange with UIToggle.current set, and turning one on turns off the others of its group.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;

	public int group = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected bool mIsActive = false;

	public bool value
	{
		get { return this.mIsActive; }
		set { this.Set(value); }
	}

	protected void Set(bool state)
	{
		if (this.mIsActive == state)
		{
			return;
		}
		if (state && this.group != 0)
		{
			foreach (UIToggle other in Object.FindObjectsOfType<UIToggle>())
			{
				if (other != this && other.group == this.group && other.mIsActive)
				{
					other.Set(false);
				}
			}
		}
		this.mIsActive = state;
		UIToggle previous = current;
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

	// A tap on a group's active toggle leaves it on.
	protected virtual void OnClick()
	{
		if (!this.enabled)
		{
			return;
		}
		if (this.mIsActive && this.group != 0)
		{
			return;
		}
		this.value = !this.mIsActive;
	}
}
