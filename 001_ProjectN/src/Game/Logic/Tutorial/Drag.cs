/*
 * Tutorial step that loops a touch sprite along the step's drag path and finishes once the stage
 * raises its matching-start event. Begin builds the looping tween and subscribes to the event,
 * Loop reports whether matching has started, and End unsubscribes, kills the tween and hides the
 * sprite.
 */
using System;
using System.Linq;
using UnityEngine;
using Holoville.HOTween;
using ProjectN.Window;
using ProjectN.Game;
using ProjectN.Game.StageMaker;
using ProjectN.Game.Logic;

namespace ProjectN.Game.Logic.Tutorial
{
	public class Drag : TutorialModule
	{
		protected StageLogic stage = null;
		protected StageView view = null;

		protected Sequence dragAnimation = null;
		protected bool isStartMatching = false;
		
		public Drag( TutorialWindow window, TutorialData data, StageLogic stage, StageView view) : base(window, data, false)
		{
			this.stage = stage;
			this.view = view;

			this.isStartMatching = false;
		}

		public override bool Begin()
		{
			// With no drag point Begin returns false, and TutorialLogic then ends the tutorial.
			if (data.dragList != null && data.dragList.Count > 0) {
				tk2dSprite touch = view.Touch;
				
				ActionData action = data.dragList[0];
				
				OOO.Active(touch, true);
				OOO.Position(touch, BlockUtil.Unit2Pos(action.col, action.row));
				
				// Loops(-1) repeats without end. For three points one pass snaps the sprite
				// opaque, makes three 0.5 s moves (the first goes to where it already is), then
				// fades it over 0.5 s, giving 2 s in all.
				Sequence seq = new Sequence(new SequenceParms().Loops(-1));
				seq.Append(HOTween.To(touch, 0.0f, "color", new Color(1f, 1f, 1f, 1f))); 
				foreach( ActionData action2 in data.dragList) {
					seq.Append(HOTween.To(touch.transform, 0.5f, new TweenParms().Prop("localPosition", BlockUtil.Unit2Pos(action2.col, action2.row)).Ease(EaseType.Linear)));
				}
				seq.Append(HOTween.To(touch, 0.5f, "color", new Color(1f, 1f, 1f, 0.0f)));
				seq.Play();
				
				dragAnimation = seq;
				
				stage.StartMatchingEvent += OnStartMatching;
				
				return true;
			}
			
			return false;
		}

		public override bool Loop()	
		{
			return isStartMatching;
		}

		public override void End() 
		{
			base.End();
			
			stage.StartMatchingEvent -= OnStartMatching;
			
			if (dragAnimation != null) {
				HOTween.Kill(dragAnimation);
			}
			OOO.Active(view.Touch, false);
		}
		
		// EventHandler
		protected void OnStartMatching() 
		{
			isStartMatching = true;
		}
	}
}
