// Stand-in for 2D Toolkit's tk2dTextMesh: a text label's state (text, colors, scale). Nothing is drawn.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
	public Color color2 = Color.white;
	public Vector3 scale = Vector3.one;
}
