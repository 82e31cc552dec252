/*
 * A tab that also records which item type it selects.
 */
using UnityEngine;
using Helper=ProjectN.Helper;

namespace ProjectN.Window.Component
{
	public class ShopTabUI : TabUI
	{
		public Consts.ITEM_TYPE	itemType;
	}
}
