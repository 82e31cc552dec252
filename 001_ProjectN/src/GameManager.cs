/*
 * Prepares the game scene. Awake fixes the time scale and frame rate, sizes the tk2d camera to the
 * window, and sets up social, billing and push services from BuildPrefs. Start opens the title
 * window only when the loaded scene is "Game". Reload erases all saved preferences and reloads the
 * current scene.
 */
using Galnovik.Util.Gcm;
using ProjectN.Builder;
using ProjectN.Game;
using ProjectN.Window;
using Social;
using System;
using UnityEngine;

namespace ProjectN
{
    public class GameManager : MonoSingleton<GameManager>
    {
        private void Awake()
        {
            Time.timeScale = 1.0f;
            Application.targetFrameRate = 60;

            tk2dCamera tk2dCamera = UnityEngine.Object.FindObjectOfType<tk2dCamera> ();

            tk2dCamera.nativeResolutionWidth = WindowSize.Width;
            tk2dCamera.nativeResolutionHeight = WindowSize.Height;

			SocialHandler.Instance.Init(BuildPrefs.Instance.Social);
            Galnovik.Billing.InAppBilling.Instance.Init(BuildPrefs.Instance.BillingPlatform);
            GcmHelper.Init(BuildPrefs.Instance.GcmSenderId);
        }

        private void Start()
        {
            string sceneName = Application.loadedLevelName;
            if (sceneName == "Game") // 그냥 Game씬 들어온 경우
            {
                WindowManager.Instance.OpenImmediate<TitleWindow>();
            }
        }

        public void Reload()
        {
            // Every PlayerPrefs key is deleted before the reload, so the reloaded scene starts
            // with no saved data.
            PlayerPrefs.DeleteAll();
            Application.LoadLevel(Application.loadedLevel);
        }
    }
}
