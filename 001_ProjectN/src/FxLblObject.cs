/*
 * Exposes a tk2d text label's alpha as one float that tweens can drive.
 */
using UnityEngine;

public class FxLblObject : MonoBehaviour
{
	public tk2dTextMesh text;

	public float alpha
	{
		get
		{
			return text.color.a;
		}

		set
		{
			Color color = text.color;
			color.a = value;
			text.color = color;
		}
	}
}
