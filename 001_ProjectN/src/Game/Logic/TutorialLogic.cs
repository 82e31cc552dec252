/*
 * Drives a stage's tutorial as an ordered list of steps taken from the stage data. Begin opens the
 * tutorial window and calls Run, which picks step cur and starts tutorialLoop on the stage. The
 * loop shows the popup, blocks every buildable cell outside the step's drag path, builds the
 * module for the step's skip type and polls it each frame. When the module reports done, the loop
 * tears the step down, waits for StageLogic.InputLock to clear and calls Next, which moves cur on
 * and runs Run again. A skip click, a missing step or a module that cannot start ends everything
 * through End. CanDrag and CanMatch let the stage limit input to the current step.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Holoville.HOTween;
using ProjectN.Window;
using ProjectN.Game;
using ProjectN.Game.StageMaker;
using ProjectN.Game.Logic.Tutorial;

namespace ProjectN.Game.Logic
{
	public class TutorialLogic
	{
		protected StageLogic stage;
		protected BlockContainer container;
		protected BlockLogic logic;
		protected StageView view;
		protected StageState state;
		
		protected List<FxObject> fxList;
		
		protected TutorialModule module = null;
		protected int cur = 0;
		protected bool isSkip = false;
		protected bool isTutorial = false;
		
		protected TutorialWindow popup = null;
		protected TutorialData data = null;
		
		public TutorialLogic()
		{
			
		}
		
		public void Init(StageLogic stage, BlockContainer container, BlockLogic logic, StageView view, StageState state)
		{
			this.stage = stage;
			this.container = container;
			this.logic = logic;
			this.view = view;
			this.state = state;

			cur = 0;
			// The tutorial runs only when the stage marks it and the player has it enabled.
			// Otherwise Begin does nothing and both input checks allow everything.
			isTutorial = state.data.isTutorial && state.tutorialEnable;
			isSkip = false;

			fxList = new List<FxObject>();
		}

		public bool InTutorial()
		{
			if (isTutorial == false) {
				return false;
			}

			if (cur >= state.data.tutorials.Count) {
				return false;
			}

			return true;
		}

		public bool CanDrag(int col, int row)
		{
			if (isTutorial == false) {
				return true;
			}

			// There is no bounds check here, so this relies on cur staying in range while
			// isTutorial is set. Run calls End, which clears isTutorial, as soon as cur runs past
			// the last step.
			TutorialData data = state.data.tutorials[cur];
			if (data == null) {
				return true;
			}

			// Only cells on the current drag path may be dragged. A path of (2,3),(3,3) allows
			// exactly those two cells.
			return data.dragList.Any(action => { return action.col == col && action.row == row; });
		}

		public bool CanMatch(List<Block> blockList)
		{
			if (isTutorial == false) {
				return true;
			}

			TutorialData data = state.data.tutorials[cur];
			if (data == null) {
				return true;
			}

			// Only counts are compared: a match passes when it has as many blocks as the drag path
			// has points, whichever blocks they are.
			return blockList.Count == data.dragList.Count;
		}
		
		public void Begin()
		{
			if (isTutorial == false) {
				return;
			}
			
			popup = WindowManager.Instance.OpenImmediate<TutorialWindow>();
			if (popup == null) {
				return;
			}
			popup.clickEvnet += OnWindowCallback;

			Run();
		}

		public void End()
		{
			if (isTutorial == false) {
				return;
			}

			// Clearing isTutorial first makes any later End call return at once.
			isTutorial = false;
			HidePopup();
			ReleaseBlocker();
			ReleaseModule();

			if (popup != null) {
				popup.clickEvnet -= OnWindowCallback;
				popup = null;
				WindowManager.Instance.Close<TutorialWindow>();
			}
		}

		/// <summary>
		/// A type with no case, such as arrow_ok, leaves module null, and tutorialLoop treats that
		/// as a failed step.
		/// </summary>
		protected void CreateModule(TutorialData.SkipTypes type)
		{
			switch(type) 
			{
			case TutorialData.SkipTypes.click:
				module = new Click( popup, data );
				break;

			case TutorialData.SkipTypes.drag:
				module = new Drag( popup, data, stage, view );
				break;

			case TutorialData.SkipTypes.arrow_block:
				module = new ArrowBlock( popup, data, stage, container );
				break;

			case TutorialData.SkipTypes.arrow_boost1:
				module = new ArrowButton( popup, data, "boost0" );
				break;

			case TutorialData.SkipTypes.arrow_boost2:
				module = new ArrowButton( popup, data, "boost1" );
				break;

			case TutorialData.SkipTypes.arrow_boost3:
				module = new ArrowButton( popup, data, "boost2" );
				break;

			case TutorialData.SkipTypes.arrow_turn:
				module = new ArrowWidget( popup, data, "endValue (l)" );
				break;
			}
		}
		protected void ReleaseModule()
		{
			if (module != null) {
				module.End();
				module = null;
			}
		}

		protected void ShowPopup()
		{
			if (popup != null) {
				popup.Show();
				// Level and step are shown from 1: level 0 at step index 2 is passed as 1 and 3.
				popup.Setup(data, state.level + 1, cur + 1);
			}
			OOO.Active(popup, true);
		}

		protected void HidePopup()
		{
			if (popup != null) {
				popup.Hide();
			}
			OOO.Active(popup, false);
		}

		protected void CreateBlocker()
		{
			// Each blocker is kept in fxList so ReleaseBlocker can kill it when the step ends.
			for (int col = 0; col < BlockConfig.Row; ++col) {
				for (int row = 0; row < BlockConfig.Row; ++row) {
					
					if (logic.IsBuildable(col, row) == false) {
						continue;
					}
					
					if (data.dragList.Any(action => { return action.col == col && action.row == row; })) {
						continue;
					}
					
					fxList.Add( view.FxLayer.AddBlocker(col, row) );
				}
			}
		}

		protected void ReleaseBlocker()
		{
			foreach(FxObject fx in fxList) {
				view.FxLayer.Kill(fx);
			}
			fxList.Clear();
		}

		protected void Run()
		{
			if (state.data.tutorials.Count <= cur) {
				End();
				return;
			}
			data = state.data.tutorials[cur];
			// A null step ends the run as the end of the list does.
			if (data == null) {
				End();
				return;
			}
			
			// The loop runs as a coroutine on the stage, one iteration per frame.
			stage.StartCoroutine( tutorialLoop() );
		}
		
		private IEnumerator tutorialLoop() 
		{
			ShowPopup();
			CreateBlocker();
			CreateModule(data.skip);
			// If no module fits the step type (for example the obsolete arrow_ok) or Begin fails,
			// the tutorial ends and the loop is left.
			if (module == null || module.Begin() == false ) {
				End();
				yield break;
			}
			while( true ) {
				
				if (isSkip) {
					End();
					break;
				}
				
				// The popup, blockers and module are removed before waiting, so the stage settles
				// with no tutorial overlay. Next runs only once InputLock is clear.
				if (module != null && module.Loop()) {
					HidePopup();
					ReleaseBlocker();
					ReleaseModule();
					while(StageLogic.InputLock) {
						yield return null;
					}
					Next();
					yield break;
				}
				
				yield return null;
			}
		}
		
		protected void Next()
		{
			cur++;
			Run();
		}
		
		// EventHandler
		protected void OnWindowCallback(TutorialWindow.ClickTypes type)
		{
			switch(type) {
			case TutorialWindow.ClickTypes.skip:
				// A skip is only flagged here, and tutorialLoop ends the tutorial on its next
				// frame. Every click type is also passed on to the current module.
				isSkip = true;
				break;
			}
			
			if (module != null) {
				module.OnWindowCallback(type);
			}
		}
	}
}
