/*
 * Debug window that skips stages starting from the player's current stage, one or ten at a time,
 * through LogicHelper.GameSkip. After a skip, each button re-shows the world map window when one
 * exists, so the result can be seen there.
 */
using UnityEngine;
using ProjectN.State;
using ProjectN.Window;

namespace ProjectN.Window
{
    //*================================================================================
    //* Class: HackWindow
    //*================================================================================
    public class HackWindow : Window
    {
        public HackWindow()
        {
        }

        public void OnClear1()
        {
            // The stage is read before the skip, so the count runs from where the player is now.
            int stage = SessionManager.Session.UserState.Episode.CurrentStage;
            ProjectN.Helper.LogicHelper.GameSkip(stage, 1);

            // worldmap 으로 돌아가 NEW 가 뜨는지 확인
            var windowManager = MonoSingleton<WindowManager>.Instance;
            var worldmap = windowManager.Get<WorldmapWindow>();
            // Get may find no world map window, so Show runs only when one exists.
            if(worldmap!=null)
            {
                worldmap.Show();
            }

        }

        public void OnClear10()
        {
            int stage = SessionManager.Session.UserState.Episode.CurrentStage;
            ProjectN.Helper.LogicHelper.GameSkip(stage, 10);

            // worldmap 으로 돌아가 NEW 가 뜨는지 확인
            var windowManager = MonoSingleton<WindowManager>.Instance;
            var worldmap = windowManager.Get<WorldmapWindow>();
            if(worldmap!=null)
            {
                worldmap.Show();
            }
        }
    }
}
