using UnityEngine;

namespace ProjectN.Window.Component
{
	/// <summary>
	/// Base of the rows of a ScrollList; the list's binder casts each row to its own type.
	/// </summary>
	public class ScrollListItem : MonoBehaviour
	{
	}
}
