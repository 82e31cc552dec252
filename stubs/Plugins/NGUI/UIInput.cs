// Replacement for NGUI's UIInput (NGUI plug-in): a text field; setting value shows it on the label and runs onChange
// with UIInput.current set (the Player's "type" command sets the value).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected string mValue = "";

	public string value
	{
		get { return this.mValue; }
		set
		{
			string v = value ?? "";
			if (this.mValue == v)
			{
				return;
			}
			this.mValue = v;
			if (this.label != null)
			{
				this.label.text = v;
			}
			UIInput previous = current;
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
