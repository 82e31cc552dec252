using UnityEngine;

using Galnovik;

/// <summary>
/// The project's label: text set on it is looked up in L10n (an unknown key shows as it is);
/// SetTextForce sets text as it is.
/// </summary>
public class OUILabel : UILabel
{
	public override string text
	{
		get
		{
			return base.text;
		}
		set
		{
			base.text = L10n._(value);
		}
	}

	public void SetTextForce(string value)
	{
		base.text = value;
	}
}
