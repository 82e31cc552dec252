/*
 * StageState is pushed into the stage's HUD through this MonoBehaviour. Init finds the top bar,
 * hint UI and boost UI in the scene and initialises them. UpdateState refreshes the moves and
 * score shown in the top bar. Animation and boost-position requests go to the GameWindow held by
 * WindowManager, and are skipped or return zero when no such window exists.
 */
namespace ProjectN.Game
{
    using Helper;
    using ProjectN.Window;
    using ProjectN.Window.Component;
    using System.Linq;
    using UnityEngine;

    public class StageView : MonoBehaviour
    {
        public tk2dSlicedSprite   Background;

        public FxLayer            FxLayer;
        public StageTopBar        TopBar;
        public StageBoardBack     Back;
        public StageHintUI        hint;

        public Transform          BlockParent;

        public tk2dSprite         Touch;  // 터치영역

        public InputReceiver      TouchInput;

        public Transform          Board;

        public StageView()
        {
        }
        void Awake()
        {
        }

        void Start()
        {
            // Stretches the background to the window size on the first frame.
            OOO.Dimension(Background, WindowSize.Width, WindowSize.Height);
        }

        void Update()
        {
        }

        public void Init(StageState state, StageData data)
        {
            // Scene lookups replace any references assigned in the inspector, and may leave them
            // null if no such object exists.
            this.TopBar = GameObject.FindObjectOfType<StageTopBar>();
            this.hint = GameObject.FindObjectOfType<StageHintUI>();

            this.InitTopBar(state);

            this.InitGoal(state, data);

            // The boost UI is optional; without one, the boost enable list is not applied.
            InboostUI boostUI = GameObject.FindObjectOfType<InboostUI>();
            if(boostUI)
            {
                boostUI.Init(state.boostEnables);
            }
        }

        public void InitGoal(StageState state, StageData data)
        {
            if (hint != null)
            {
                 hint.Init();
            }
        }

        public void InitTopBar(StageState state)
        {
            if (TopBar != null)
            {
                TopBar.Init(state);
            }
        }

        /// <summary>
        /// Moves are refreshed before score, and both go only to the top bar.
        /// </summary>
        public void UpdateState(StageState state)
        {
            this.UpdateMoves(state);
            this.UpdateScore(state);
        }

        public void UpdateScore(StageState state)
        {
            if (TopBar != null)
            {
                TopBar.SetScore(state.score, state.ScoreA, state.ScoreB, state.ScoreC);
            }
        }

        public void UpdateMoves(StageState state)
        {
            if (TopBar != null)
            {
                // The shown value removes last-bonus counts from the remaining volume; for
                // example, 5 remaining with 2 last bonuses displays 3.
                TopBar.SetEndValue(state.EndRemainVolume 
                    - state.NumLastBonus);
            }
        }

        public void UpdateMaterialUI(StageState state)
        {
            if (TopBar != null)
            {
                TopBar.UpdateMaterialUI(state);
            }
        }

        public void BeginMaterialAnimation(Vector3 from)
        {

        }

        public Vector3 GetBoostPosition(int index)
        {
            // With no GameWindow open, the method returns Vector3.zero instead of a boost slot
            // position.
            GameWindow window = WindowManager.Instance.Get<GameWindow>();
            if (window != null)
            {
                return window.BoostUI.GetBoostPosition(index);
            }
            return Vector3.zero;
        }

        public void BeginAnimation()
        {
            GameWindow window = WindowManager.Instance.Get<GameWindow>();
            if(window != null)
            {
                window.BeginAnimation();
            }
        }

        public void EndAnimation()
        {
            GameWindow window = WindowManager.Instance.Get<GameWindow>();
            if (window != null)
            {
                window.EndAnimation();
            }
        }
    }
}
