/*
 * An in-game log viewer whose on/off switch is saved in PlayerPrefs under OnKey, so Awake restores
 * the last choice. When on, the Application log callback adds each message text to logList,
 * dropping the stack and type. Turning it off registers null. The scale buttons change the font
 * size by 2 and send Rebuild to the list.
 */
using UnityEngine;
using ProjectN.Helper;
using ProjectN.Session;

namespace ProjectN.Window
{
	public class LogWindow : Window 
	{
		/// <summary>
		/// PlayerPrefs key that stores the switch as 1 for on and 0 for off.
		/// </summary>
		const string OnKey = "G3@9dz$2a";

		public UITextList logList;
		public UILabel text;

		public OUIButton powerBtn;
		public UILabel powerLbl;

		protected bool isPowerOn;

		protected override void Awake()
		{
			base.Awake();

			SetPower(PlayerPrefs.GetInt(OnKey, 0) == 1 ? true : false);
		}

		public void SetPower(bool value)
		{
			isPowerOn = value;
			PlayerPrefs.SetInt(OnKey, value ? 1 : 0);
			
			if(isPowerOn)
			{
				Application.RegisterLogCallback(OnLogCallback);
				OOO.Set(powerLbl, "On");
			}
			else
			{
				Application.RegisterLogCallback(null);
				OOO.Set(powerLbl, "Off");
			}
		}

		public void OnLogCallback(string log, string stack, LogType type)
		{
			if(logList != null)
			{
				logList.Add(log);
			}
		}

		public void OnPower()
		{
			SetPower(!isPowerOn);
		}

		public void OnScaleUp()
		{
			if(text != null)	text.fontSize += 2;
			if(logList)			logList.gameObject.SendMessage("Rebuild");
		}

		public void OnScaleDown()
		{
			if(text != null)	text.fontSize -= 2;
			if(logList)			logList.gameObject.SendMessage("Rebuild");
		}
	}

}
