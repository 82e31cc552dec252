/*
 * Runs one stage through the three coroutines that StageController calls in order. BeginBrain
 * hands the stage data and state to StageLogic. UpdateBrain shows the goal window, starts the
 * logic and polls once per frame until the stage is cleared, failed or left. EndBrain tells the
 * logic to finish. Init must run before any coroutine, because every coroutine reads the fields it
 * sets. The outcome is written into the shared StageState that the controller passes on
 * afterwards.
 */
using System.Collections;
using System.Collections.Generic;

using Holoville.HOTween;
using UnityEngine;

using ProjectN.Window;

namespace ProjectN.Game
{
    public class AutoBalanceBrain : StageBrain
    {
        /// <summary>
        /// Set only by Init. The state object is shared with the controller, so the result flags
        /// written here are what it reports.
        /// </summary>
        public StageState State;
        public StageData Data;
        public StageLogic Logic;
        public StageView View;

        public AutoBalanceBrain()
        {

        }

        public void Init(StageState state, StageData data, StageLogic logic, StageView view)
        {
            State = state;
            Data = data;
            Logic = logic;
            View = view;
        }

        //게임 초기화
        public IEnumerator BeginBrain()
        {
            Logic.Init(Data, State);
            yield break;
        }

        //게임 시작
        public IEnumerator UpdateBrain()
        {
            yield return WindowManager.Instance.waitForOpenCloseWindow<GameGoalWindow>(0.1f, Data);

            Logic.Begin();
            while (true)
            {
                // No outcome is checked while StageLogic.InputLock is set, so a clear, a fail or a
                // leave is only noticed on the first unlocked frame.
                if (StageLogic.InputLock == false)
                {
                    // Clear is tested before fail, so a frame that satisfies both ends as Clear.
                    if (Logic.Achieved(State))
                    {
                        State.isEnd = true;
                        State.result = StageState.Results.Clear;

                        yield return WindowManager.Instance.waitForOpenCloseWindow<GameResultBarWindow>(0.1f, true);
                        yield return Logic.LastBonus();
                        break;
                    }
                   
					        if (Logic.Fail(State))
                    {
                        State.isPause = true;
                        State.isEnd = true;
                        State.result = StageState.Results.Fail;

                        yield return WindowManager.Instance.waitForOpenCloseWindow<GameResultBarWindow>(0.1f, false);                        
                        break;  
                    }
                   
					// A leave reserved by StageController.EndGame is taken here. It skips the
					// result window and the last bonus.
					if (State.isReservedEnd) {
						State.isReservedEnd = false;
						State.result = StageState.Results.Leave;
						State.isEnd = true;
						yield break;
					}
                }
                yield return null;
            }
        }

        public IEnumerator EndBrain()
        {
            Logic.End();
            yield break;
        }
    }
}
