/*
 * Runs a tile-stage editor: touches become block cells, and the tool held in the static curAction
 * becomes a StageMakerAction that edits ViewModel at that cell. Awake resets the session's user
 * and boost state, then Start wires the InputReceiver to InputProcess and hides the
 * StageController. Press runs the tool once, and Drag runs it again only when the touch enters a
 * new cell. RunAction can also be called directly with an explicit tool, and CheckRange guards
 * Press, Drag and RunAction alike.
 */
using 	UnityEngine;

using FiveRocks;
using ProjectN;
using ProjectN.State;
using ProjectN.State.SubState;
using System.Xml.Serialization;
using System.Xml.Schema;
using ProjectN.Game.Form;

namespace ProjectN.Game.StageMaker
{
	public class StageMaker : MonoBehaviour 
	{
		public StageMakerViewModel ViewModel;
		public StageMakerBalance Balance;
		public tk2dSlicedSprite Background;
		public InputReceiver touchInput;
		
		public bool Visible = true;
		
		/// <summary>
		/// The last cell an action ran on. Drag compares against it so that holding a finger inside
		/// one cell applies the tool only once, and Press sets it so that a drag starting in the
		/// pressed cell does not repeat the action.
		/// </summary>
		int prevCol;
		int prevRow;
		
		/// <summary>
		/// Static, so the tool chosen applies to every StageMaker. Press and Drag read it at each
		/// touch event.
		/// </summary>
		public static Actions curAction = Actions.none;
		
		void Awake()
		{
			// Each Awake resets the tool to back.
			curAction = Actions.back;
			// A fresh UserState with an initialized BoostState replaces the one the session held.
			SessionManager.Session.UserState = new UserState();
			SessionManager.Session.UserState.Boost = new BoostState();
			SessionManager.Session.UserState.Boost.Init();
			// Nobody signs in to the editor: it plays as a guest, so the result windows ask no
			// friend ranking.
			MonoSingleton<Social.SocialHandler>.Instance.IsGuestMode = true;
		}
		
		// Use this for initialization
		void Start ()
		{
			// Stretches the sliced background to the window's size.
			Background.Dimension(Window.WindowSize.Width, Window.WindowSize.Height);
			
			// Without an InputReceiver the editor gets no touches; otherwise each input event goes
			// to InputProcess.
			if(touchInput)
			{
	            touchInput.OnInput = InputProcess;
	        }
			MonoSingleton<StageController>.Instance.SetVisible(false);
		}
		
		/// <summary>
		/// Shows or hides the view model and background together, and records the state in Visible.
		/// </summary>
		public void SetVisible(bool value)
		{
			Visible = value;
			ViewModel.Active(value);
			Background.Active(value);
		}
		
		
		void InputProcess(InputReceiver.InputState state, Vector3 pos)
		{
			// Truncates the touch point to whole pixels and maps it to a cell. The cell may lie
			// outside the board, and CheckRange rejects it later.
			BlockPos pickPos = BlockUtil.Pos2Unit((int)pos.x, (int)pos.y);
			int col = pickPos.Column;
			int row = pickPos.Row;
			
			// Only Press and Drag edit the stage; the other input states are ignored.
			switch(state)
			{
			case InputReceiver.InputState.Press:
	            Press(col, row);
	            break;
			case InputReceiver.InputState.Release:
				break;
			case InputReceiver.InputState.Click:
	            break;
	        case InputReceiver.InputState.DragStart:
				break;
			case InputReceiver.InputState.Drag:
	            Drag(col, row);
	            break;
	        case InputReceiver.InputState.DragEnd:
	            break;
			}
		}
		
		void Press(int col, int row)
		{
			if(!CheckRange(col, row, curAction))
				return;
			
			prevCol = col;
			prevRow = row;
			RunAction(col, row);
		}
		
		void Drag(int col, int row)
		{
			if(!CheckRange(col, row, curAction)) 
				return;
			
			// An out-of-range move returns before prevCol and prevRow change. So after leaving the
			// board, coming back into the last cell does not rerun the tool.
			if(col == prevCol && row == prevRow)
				return;
			
			prevCol = col;
			prevRow = row;
			RunAction(col, row);
		}
		
		public void RunAction(int col, int row)
		{
			RunAction(col, row, curAction);
		}
		
		public void RunAction(int col, int row, Actions actionObj)
		{
			// A stage read back at a smaller size keeps only what fits, as Press and Drag do.
			if(!CheckRange(col, row, actionObj))
				return;
			
			StageMakerAction action = null;
			// Actions.none and any unlisted value leave action null, so nothing runs. Most tools
			// share StageMakerAddAction with the tool as its argument, and the two collect way
			// tiles use the unchecked add.
			switch(actionObj)
			{
			case Actions.none:
				break;
			case Actions.remove:
				action = new StageMakerRemoveAction();
				break;
			case Actions.notpass:
				action = new StageMakerAddNotpassAction();
				break;
			case Actions.notplace:
				action = new StageMakerAddAction(Actions.notplace);
				break;
			case Actions.warp:
				action = new StageMakerAddWarpAction();
				break;
			case Actions.removeWarp:
				action = new StageMakerPopWarpAction();
				break;
			case Actions.tutorial:
				action = new StageMakerAddTutorialAction();
				break;
			case Actions.removeTutorial:
				action = new StageMakerPopTutorialAction();
				break;
			case Actions.back:
				action = new StageMakerAddBackAction();
				break;
			case Actions.jelly1:
				action = new StageMakerAddAction(Actions.jelly1);
				break;
			case Actions.jelly2:
				action = new StageMakerAddAction(Actions.jelly2);
				break;
			case Actions.rock1:
				action = new StageMakerAddAction(Actions.rock1);
				break;
			case Actions.rock2:
				action = new StageMakerAddAction(Actions.rock2);
				break;
			case Actions.cream:
				action = new StageMakerAddAction(Actions.cream);
				break;
			case Actions.choco:
				action = new StageMakerAddAction(Actions.choco);
				break;
			case Actions.ribbon:
				action = new StageMakerAddAction(Actions.ribbon);
				break;
			case Actions.bomb:
				action = new StageMakerAddAction(Actions.bomb);
				break;
			case Actions.a:
				action = new StageMakerAddAction(Actions.a);
				break;
			case Actions.b:
				action = new StageMakerAddAction(Actions.b);
				break;
			case Actions.c:
				action = new StageMakerAddAction(Actions.c);
				break;
			case Actions.d:
				action = new StageMakerAddAction(Actions.d);
				break;
			case Actions.e:
				action = new StageMakerAddAction(Actions.e);
				break;
			case Actions.a_auto:
				action = new StageMakerAddAction(Actions.a_auto);
				break;
			case Actions.a1:
				action = new StageMakerAddAction(Actions.a1);
				break;
			case Actions.b1:
				action = new StageMakerAddAction(Actions.b1);
				break;
			case Actions.rainbow:
				action = new StageMakerAddAction(Actions.rainbow);
				break;
			case Actions.mousea:
				action = new StageMakerAddAction(Actions.mousea);
				break;
			case Actions.collect_wayin:
				action = new StageMakerAddUncheckedAction(Actions.collect_wayin);
				break;
			case Actions.collect_wayout:
				action = new StageMakerAddUncheckedAction(Actions.collect_wayout);
				break;
			case Actions.collection1:
				action = new StageMakerAddAction(Actions.collection1);
				break;
			case Actions.collection2:
				action = new StageMakerAddAction(Actions.collection2);
				break;
			}
			if(action != null)
			{
				// Init gives the action the view model and target cell, then Run applies it.
				action.Init(ViewModel, col, row);
				action.Run();
			}
		}
		
		public bool CheckRange(int col, int row, Actions action)
		{
			// notpass and remove may reach one row past the board. For example, if BlockConfig.Row
			// were 9, they would accept rows 0 to 9 while other tools stop at 8. Columns get no
			// extra slot.
			int addPlace = 0;
			if(action == Actions.notpass || action == Actions.remove)
				addPlace = 1;
			if(col < 0 || BlockConfig.Column <= col) return false;
			if(row < 0 || BlockConfig.Row+addPlace <= row) return false;
			return true;
		}
	}
}
