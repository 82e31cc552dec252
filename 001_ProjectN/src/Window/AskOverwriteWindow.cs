/*
 * Window that asks whether to overwrite a saved game found for a level. Show takes the zero-based
 * level and a bool callback. Each of the two buttons closes the window and reports true for
 * overwrite or false for ignore.
 */
using Galnovik;
using UnityEngine;

namespace ProjectN.Window
{
	public class AskOverwriteWindow : Window
	{
		[SerializeField]
		public UILabel ignoreLbl1;
		[SerializeField]
		public UILabel ignoreLbl2;

		protected System.Action<bool> OnCallback;

		public override void Show(params object[] args)
		{
			base.Show(args);

			// args[0] is zero-based, so 2 is shown as level 3.
			int level = (int)args[0] + 1;
			System.Action<bool> onCallback = (System.Action<bool>)args[1];

			ignoreLbl1.Set(L10n._("레벨{0} 게임 발견!", level));
			ignoreLbl2.Set(L10n._("(주의: 이렇게 하면 현재 기기의\n레벨{0} 게임을 덮어씁니다.)", level));
			OnCallback = onCallback;
		}

		/// <summary>
		/// Left empty, so only the two buttons close the window, through base.Close.
		/// </summary>
		public override void Close()
		{
		}

		public void OnIgnore()
		{
			base.Close();
			if (OnCallback != null)
			{
				OnCallback(false);
			}
		}

		public void OnOverwrite()
		{
			base.Close();
			if (OnCallback != null)
			{
				OnCallback(true);
			}
		}
	}
}
