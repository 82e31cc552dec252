/*
 * Singleton that runs one stage at a time. BeginGame builds a fresh StageState from the stage data
 * and options, creates a brain of the given type and starts OneStage. OneStage runs the brain's
 * begin, update and end coroutines one after another, then hands the state to the onEnd callback.
 * PauseGame and ResumeGame toggle a flag on that state, and PauseGame also pauses the logic.
 * EndGame only reserves an end, which the brain picks up on a later frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ProjectN.Game;

namespace ProjectN.Game
{
    //한 스테이지 관련 컨트롤러.
    public class StageController : MonoSingleton<StageController>
    {
        public StageState State;
        public StageData Data;
        public StageLogic Logic;
        public StageView View;

        protected System.Action<StageState> OnEnd;

        protected StageBrain Brain;

        public StageController()
        {
            
        }

        public IEnumerator Initialize()
        {
            yield return StartCoroutine(Logic.Initialize());
        }

        public void BeginGame<T>(StageData data, int level, List<Consts.ITEM_TYPE> boostTypes, List<int> boostUnlockLevels, bool tutorialEnable, bool isCleared, System.Action<StageState> onEnd) where T : StageBrain, new()
        {
            OnEnd = onEnd;

            Data = data;

            State = new StageState(data, level);
            State.boostTypes = boostTypes;
            // A boost is enabled when its unlock level is at or below the current level. Unlock
            // levels {1,5,10} at level 5 give {true,true,false}. A null list gives an empty list.
            State.boostEnables = (boostUnlockLevels == null) ? new List<bool>() : boostUnlockLevels.Select(x => (x <= level)).ToList();
            State.tutorialEnable = tutorialEnable;
            State.isCleared = isCleared;

            Brain = default(T) ?? new T();
            Brain.Init(State, Data, Logic, View);

            StartCoroutine(OneStage());
        }

        private IEnumerator OneStage()
        {
            yield return StartCoroutine(Brain.BeginBrain());
            yield return StartCoroutine(Brain.UpdateBrain());
            yield return StartCoroutine(Brain.EndBrain());

            // This runs after all three brain coroutines have finished, so the callback sees the
            // final result.
            if (OnEnd != null) OnEnd(State);
        }

        public void ResumeGame()
        {
            State.isPause = false;
        }

        public void PauseGame()
        {
            State.isPause = true;
            Logic.Pause();
        }

        public void EndGame()
        {
            State.isReservedEnd = true;
        }

        public void SetVisible(bool value)
        {
            OOO.Active(View, value);
        }
    }

}
