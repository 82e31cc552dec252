using UnityEngine;

/// <summary>
/// The project's button. While its onClick runs, OUIButton.current is the button clicked, so one
/// handler can serve many buttons.
/// </summary>
public class OUIButton : UIButton
{
	public static new OUIButton current;

	protected override void OnClick()
	{
		OUIButton previous = current;
		current = this;
		try
		{
			base.OnClick();
		}
		finally
		{
			current = previous;
		}
	}
}
