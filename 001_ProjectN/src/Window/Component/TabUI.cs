/*
 * Tab button that switches between its normal sprite with a black label and a pressed sprite with
 * a white label. Awake caches the button and its normal sprite, so the switches work only after
 * Awake has run.
 */
using Galnovik;
using UnityEngine;

namespace ProjectN.Window.Component
{
	[RequireComponent(typeof(OUIButton))]
	public class TabUI : MonoBehaviour
	{
		[SerializeField]
		public UISprite				icon;
		[SerializeField]
		public UILabel				label;

		[System.NonSerialized]
		private OUIButton			button;

		[System.NonSerialized]
		private string				normalSprite;
		[SerializeField]
		[HideInInspector]
		private string				pressed;

		void Awake()
		{
			this.button		= this.GetComponent<OUIButton>();
			this.normalSprite	= this.button.normalSprite;
		}

		public void SetTab(bool pressed)
		{
			// Passing true selects the pressed look.
			if (pressed)
			{
				this.TabOff();
			}
			else
			{
				this.TabOn();
			}
		}

		public void TabOn()
		{
			this.button.Set(normalSprite);
			this.label.Color(Color.black);
		}

		public void TabOff()
		{
			this.button.Set(pressed);
			this.label.Color(Color.white);
		}
	}
}
