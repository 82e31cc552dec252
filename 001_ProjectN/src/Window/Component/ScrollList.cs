using System;
using System.Collections.Generic;
using UnityEngine;

namespace ProjectN.Window.Component
{
	/// <summary>
	/// Scrolled list of rows made from itemPrefab under the grid. Init sets the row count and the
	/// binder that fills row i; UpdateData changes the count and binds again with the same binder.
	/// Rows are reused, and the surplus ones are hidden.
	/// </summary>
	public class ScrollList : MonoBehaviour
	{
		public ScrollListItem itemPrefab;
		public UIGrid grid;
		public UIScrollView scrollView;

		private List<ScrollListItem> items = new List<ScrollListItem>();
		private Action<ScrollListItem, int> binder;

		public void Init(int count, Action<ScrollListItem, int> binder = null)
		{
			this.binder = binder;
			UpdateData(count);
			this.scrollView.ResetPosition();
		}

		public void UpdateData(int count)
		{
			while (this.items.Count < count)
			{
				ScrollListItem item = OOO.Create<ScrollListItem>(this.itemPrefab.gameObject, this.grid.gameObject);
				item.name = this.itemPrefab.name + this.items.Count;
				this.items.Add(item);
			}

			for (int i = 0; i < this.items.Count; i++)
			{
				bool used = i < count;
				OOO.Active(this.items[i], used);
				if (used && this.binder != null)
				{
					this.binder(this.items[i], i);
				}
			}

			this.grid.Reposition();
		}
	}
}
