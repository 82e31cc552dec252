// Replacement for NGUI's UIGrid (NGUI plug-in): Reposition lays the active child objects out left to right in cells of
// cellWidth x cellHeight, maxPerLine to a line (0: a single line), the next line below.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	public void Reposition()
	{
		Transform t = this.transform;
		int x = 0;
		int y = 0;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (!child.gameObject.activeSelf)
			{
				continue;
			}
			float z = child.localPosition.z;
			child.localPosition = new Vector3(this.cellWidth * x, 0f - this.cellHeight * y, z);
			if (++x >= this.maxPerLine && this.maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
