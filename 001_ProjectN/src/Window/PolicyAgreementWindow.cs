/*
 * Two-step agreement screen: each agree button disables itself, and once both are disabled the
 * EULA check runs and the window closes. The buttons' disabled state is the only record of
 * agreement, so the order of the clicks does not matter. The view buttons only write a log line.
 */
using Galnovik;
using ProjectN;
using ProjectN.GameData;
using ProjectN.Helper;
using UnityEngine;

namespace ProjectN.Window
{
    //*================================================================================
    //* Class: PolicyAgreementWindow
    //*================================================================================
    public class PolicyAgreementWindow : Window
    {
        public OUIButton PolicyAgreeButton;
        public OUIButton PrivacyAgreeButton;

        //*================================================================================
        public void OnViewPolicyClicked()
        {
        	Debug.Log("Open WebView or Window.");
        }

        //*================================================================================
        public void OnViewPrivacyPolicyClicked()
        {
        	Debug.Log("Open WebView or Window.");
        }

        //*================================================================================
        public void OnPolicyAgreeButtonClicked()
        {
        	PolicyAgreeButton.isEnabled = false;
			checkAllDone();
        }

        //*================================================================================
        public void OnPrivacyAgreeButtonClicked()
        {
        	PrivacyAgreeButton.isEnabled = false;
			checkAllDone();
        }
        
        private void checkAllDone()
        {
			// After the first click this does nothing; after the second, both are disabled and the
			// agreement completes.
			if(!PolicyAgreeButton.isEnabled && !PrivacyAgreeButton.isEnabled)
			{
				LogicHelper.CheckEULA();
				Close();
			}
        }
    }
}
