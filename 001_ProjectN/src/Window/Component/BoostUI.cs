using UnityEngine;

using ProjectN.GameData;

namespace ProjectN.Window.Component
{
	/// <summary>
	/// One pre-stage boost button: the boost's icon, how many the player owns, and whether it is
	/// picked for the stage.
	/// </summary>
	public class BoostUI : MonoBehaviour
	{
		public UISprite icon;
		public UILabel countLbl;
		public UISprite check;

		[HideInInspector]
		public int count;

		protected bool select;

		public BoostData.BoostInfo Info { get; private set; }

		public bool Select
		{
			get
			{
				return this.select;
			}
			set
			{
				this.select = value;
				OOO.Active(this.check, value);
			}
		}

		/// <summary>
		/// Null leaves the slot empty.
		/// </summary>
		public void Setup(BoostData.BoostInfo info)
		{
			this.Info = info;
			OOO.Active(this.icon, info != null);
			if (info != null)
			{
				OOO.Set(this.icon, info.image);
			}
			this.Select = false;
			UpdateCount();
		}

		/// <summary>
		/// Reads the owned count; none owned shows "+" (buy).
		/// </summary>
		public void UpdateCount()
		{
			this.count = this.Info == null ? 0 : SessionManager.Session.UserState.Boost.GetCount(this.Info.type);

			OOO.Active(this.countLbl, this.Info != null);
			if (this.count > 0)
			{
				OOO.Set(this.countLbl, this.count);
			}
			else
			{
				OOO.Set(this.countLbl, "+");
			}
		}

		public void Toggle()
		{
			this.Select = !this.Select;
		}
	}
}
