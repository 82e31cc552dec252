using UnityEngine;

namespace ProjectN.Window
{
	/// <summary>
	/// The stage or lock id of a world map button (stage and lock buttons).
	/// </summary>
	[RequireComponent(typeof(OUIButton))]
	public class StageIDStore : MonoBehaviour
	{
		public int IDData { get; set; }
	}
}
