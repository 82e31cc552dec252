/*
 * Language picker: each button passes a SystemLanguage to ChangeLanguage, which asks for
 * confirmation before it switches anything.
 */
using UnityEngine;
using ProjectN.State;
using ProjectN.Window;
using ProjectN;
using Galnovik;

namespace ProjectN.Window
{
    //*================================================================================
    //* Class: LocaleWindow
    //*================================================================================
    public class LocaleWindow : Window
    {
        public LocaleWindow()
        {
        }

		protected void ChangeLanguage(SystemLanguage language)
		{
			var windowManager = MonoSingleton<WindowManager>.Instance;
			// Nothing changes unless the player confirms.
			windowManager.OpenYesNoPopup("언어를 변경하시겠어요?",(result)=>{
				if(result)
				{
					// The language is set before the current scene reloads, so everything the
					// reload rebuilds uses the new language.
					L10n.language = language;
					Application.LoadLevel(Application.loadedLevel);
				}
			});
		}
		
		//*================================================================================
		public void OnKr()
		{
			ChangeLanguage(SystemLanguage.Korean);
		}

		//*================================================================================
		public void OnCn()
		{
			ChangeLanguage(SystemLanguage.Chinese);
		}

		//*================================================================================
		public void OnJp()
		{
			ChangeLanguage(SystemLanguage.Japanese);
		}

		//*================================================================================
		public void OnEn()
		{
			ChangeLanguage(SystemLanguage.English);
		}
    }
}
