/*
 * Runs one normal stage, from setup to the result screens, as three coroutines meant to run in
 * order. BeginBrain sets up the stage. UpdateBrain shows the goal window and then polls every
 * frame for success, failure or a requested leave. EndBrain shows the result window that matches
 * the outcome. Outcomes are judged only while StageLogic's input lock is off, so a move in
 * progress finishes first. Init must supply the state, data, logic and view before any of these
 * run.
 */
using System.Collections;
using UnityEngine;
using static ProjectN.Window.WindowModel;
using ProjectN.Window;
using ProjectN.Helper;

namespace ProjectN.Game
{
    public class StageNormalBrain : StageBrain
    {
        public StageState State;
        public StageData Data;
        public StageLogic Logic;
        public StageView View;

        public StageNormalBrain() : base() { }

        public void Init(StageState state, StageData data, StageLogic logic, StageView view)
        {
            State = state;
            Data = data;
            Logic = logic;
            View = view;
        }

        public IEnumerator BeginBrain()
        {
            // Records the level at the start. OnStageEnd receives the score only when the stage is
            // cleared.
            StageHighScoreChecker.OnStageStart(State.level);

            OOO.PlayBGM(SoundType.bgm_ingame);

            Logic.Init(Data, State);

            
            yield break;    // 코루틴에서는 모든 경로가 yield return으로 반환되어야 하기 때문에,,, 아무 의마없지만 넣음
        }



        public IEnumerator UpdateBrain()
        {
            BeginAnimation();

            // There is a one-second pause after the intro animation, then the goal window.
            // Logic.Begin runs only after that window closes.
            yield return new WaitForSeconds(1.0f);
            yield return WindowManager.Instance.waitForOpenCloseWindow<GameGoalWindow>(0.1f, Data);

            Logic.Begin();

            while (true)
            {
                // Outcomes are checked only between moves, while no coroutine holds the input
                // lock.
                if (!StageLogic.InputLock)
                {
                    // 성공 했는가?
                    if (Logic.Achieved(State))
                    {
                        // Success is checked before failure, so a move that meets both counts as a
                        // clear. The remaining moves are saved as remainTurn before the last bonus
                        // runs.
                        State.isEnd = true;
                        State.result = StageState.Results.Clear;
                        State.remainTurn = State.EndRemainVolume;

                        OOO.StopBGM();
                        yield return WindowManager.Instance.waitForOpenCloseWindow<GameResultBarWindow>(0.1f, true);

                        // Waits for the whole last-bonus coroutine to finish.
                        yield return Logic.LastBonus();

                        LogicHelper.GameFinish(State, true);

                        EndAnimation();
                        yield return new WaitForSeconds(1.0f);
                        
                        StageHighScoreChecker.OnStageEnd(State.score);

                        break;
                    }

                    // 실패 했는가?
                    if (Logic.Fail(State))
                    {
                        // The stage stays paused while the player decides.
                        State.isPause = true;

                        ////////
                        // A continue cannot mend a board with no move left, so none is offered.
                        if (State.numContinue < State.maxContinue && Logic.failReason != StageLogic.FailReasons.NoDrag)
                        {
                            yield return WindowManager.Instance.waitForOpenCloseWindow<GameAskContinueWindow>(0.1f, State, Logic.failReason);
                        }

                        // The choice is read from the window event queue after the ask window, if
                        // one was shown, has closed.
                        bool isContinue = WindowManager.Instance.EventQueue.IsTriggered(WindowManager.WindowTrigger.StageContinueClicked, true);

                        if (isContinue)
                        {
                            State.isPause = false;

                            // Continuing unpauses the stage and raises the continue event with the
                            // fail reason. continue skips the frame wait, so the checks run again
                            // at once.
                            Logic.Event.InvokeContinueEvent(Logic.failReason);

                            continue;
                        }
                        else if (!isContinue)
                        {
                            // Declining records a fail with no remaining turns, and the high score
                            // is not updated.
                            State.isEnd = true;
                            State.result = StageState.Results.Fail;
                            State.remainTurn = 0;

                            OOO.StopBGM();
                            yield return WindowManager.Instance.waitForOpenCloseWindow<GameResultBarWindow>(0.1f, false);

                            LogicHelper.GameFinish(State, false);

                            EndAnimation();
                            yield return new WaitForSeconds(1.0f);
                            
                            break;

                        }
                    }

                    // reserved end
                    if (State.isReservedEnd)
                    {
                        // A requested leave ends the stage as Leave, with no result bar and no
                        // GameFinish call.
                        State.isReservedEnd = false;
                        State.result = StageState.Results.Leave;
                        State.isEnd = true;

                        yield break;
                    }
                }

                // Polls once per frame.
                yield return null;
            }
        }

        public IEnumerator EndBrain()
        {
            // Reports the finished stage and ends the tutorial, then shows the window for the
            // result. Leave shows none.
            SocialGameServices.OnStageEnd(State);

            Logic.End();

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
        }

        private void BeginAnimation()
        {
            if (View != null)
            {
                View.BeginAnimation();
            }
        }

        private void EndAnimation()
        {
            if (View != null)
            {
                View.EndAnimation();
            }
        }
    }
}
