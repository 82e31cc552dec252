/*
 * A stage session runs as three coroutines that share the State, Data, Logic and View given to
 * Init. BeginBrain starts the in-game music and initialises the logic. UpdateBrain shows the goal
 * window, starts the logic and polls every frame until the stage is cleared, failed or left,
 * recording the outcome in State. EndBrain ends the logic and opens the result window that matches
 * the recorded result.
 */
namespace ProjectN.Game
{
    using ProjectN.Game;
    using Helper;
    using Window;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class StageMakerBrain : StageBrain
    {
        public StageState State;
        public StageData Data;
        public StageLogic Logic;
        public StageView View;
        public StageMakerBrain()
        {
        }

        /// <summary>
        /// Must run before BeginBrain, because the coroutines dereference these fields.
        /// </summary>
        public void Init(StageState state, StageData data, StageLogic logic, StageView view)
        {
            this.State = state;
            this.Data = data;
            this.Logic = logic;
            this.View = view;
        }

        public IEnumerator BeginBrain()
        {
            OOO.PlayBGM(SoundType.bgm_ingame);
            this.Logic.Init(Data, State);

            yield break;
        }

        public IEnumerator UpdateBrain()
        {
            // Waits for the goal window to open and close before any input or outcome check
            // happens.
            yield return WindowManager.Instance.waitForOpenCloseWindow<GameGoalWindow>(0.1f, Data);

            this.Logic.Begin(); // 로직 시작

            while (true)
            {
                // Outcomes are only evaluated while StageLogic's static input lock is off, so a
                // move still being resolved cannot end the stage mid-animation.
                if (StageLogic.InputLock == false)
                {
                    // Clear is tested before fail, so a frame in which both hold counts as a
                    // clear.
                    if (this.Logic.Achieved(State))
                    {
                        State.isEnd = true;
                        State.result = StageState.Results.Clear;

                        yield return  WindowManager.Instance.waitForOpenCloseWindow<GameResultBarWindow>(0.1f, true);
                        // The end-of-stage bonus runs only after the clear result bar has closed.
                        yield return this.Logic.LastBonus();
                        break;
                    }
                    else if (this.Logic.Fail(State))
                    {
                        // Only the fail path also pauses the state, which makes IsPlaying false
                        // immediately.
                        State.isPause = true;
                        State.isEnd = true;
                        State.result = StageState.Results.Fail;


                        yield return  WindowManager.Instance.waitForOpenCloseWindow<GameResultBarWindow>(0.1f, false);
                        break;
                    }
                    else if (State.isReservedEnd)
                    {
                        State.isReservedEnd = false;
                        State.result = StageState.Results.Leave;
                        State.isEnd = true;
                        yield break;
                    }
                }

                // Waits one frame between polls.
                yield return null;
            }

            yield break;
        }



        public IEnumerator EndBrain()
        {
            this.Logic.End();

            // A Leave result, or a result never set, falls through without showing any window.
            switch (State.result)
            {
                case StageState.Results.Clear:    
                    yield return WindowManager.Instance.waitForOpenCloseWindow<ResultWindow>(0.1f, State);
                    break;
                case StageState.Results.Fail:                      
                    yield return WindowManager.Instance.waitForOpenCloseWindow<ResultFailWindow>(0.1f, State);
                    break;

                case StageState.Results.Leave:
                    break;
            }

            yield break;
        }
    }
}
