// Replacement for NGUI's UITextList (NGUI plug-in): a scrolling text box; keeps the last paragraphHistory lines and shows
// them joined on its label (Add, Clear, and the "Rebuild" message).
using System.Collections.Generic;
using UnityEngine;

public class UITextList : MonoBehaviour
{
	public UILabel textLabel;
	public int paragraphHistory = 100;

	protected List<string> mParagraphs = new List<string>();

	public void Add(string text)
	{
		this.mParagraphs.Add(text ?? "");
		while (this.mParagraphs.Count > this.paragraphHistory && this.mParagraphs.Count > 0)
		{
			this.mParagraphs.RemoveAt(0);
		}
		this.Rebuild();
	}

	public void Clear()
	{
		this.mParagraphs.Clear();
		this.Rebuild();
	}

	protected void Rebuild()
	{
		if (this.textLabel != null)
		{
			this.textLabel.text = string.Join("\n", this.mParagraphs);
		}
	}
}
