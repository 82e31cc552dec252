// Replacement for NGUI's UIGrid (NGUI plug-in): Reposition lays the child objects out in cells of cellWidth x cellHeight,
// left to right and downwards (or downwards first for a vertical grid), maxPerLine to a line (0: a single line).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public enum Sorting
	{
		None,
		Alphabetic,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	// The children in layout order: inactive ones left out when hideInactive, sorted by name when Alphabetic.
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		Transform t = this.transform;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (!this.hideInactive || child.gameObject.activeSelf)
			{
				list.Add(child);
			}
		}
		if (this.sorting == Sorting.Alphabetic)
		{
			list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		}
		return list;
	}

	public void Reposition()
	{
		List<Transform> list = this.GetChildList();
		int x = 0;
		int y = 0;
		foreach (Transform child in list)
		{
			float z = child.localPosition.z;
			child.localPosition = (this.arrangement == Arrangement.Horizontal)
				? new Vector3(this.cellWidth * x, 0f - this.cellHeight * y, z)
				: new Vector3(this.cellWidth * y, 0f - this.cellHeight * x, z);
			if (++x >= this.maxPerLine && this.maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
