/*
 * Base for tutorial step modules. The constructor shows or hides the window's shared arrow and
 * resets its rotation. The default Begin and Loop return true, so a step with no overrides
 * finishes at once.
 */
using UnityEngine;
using ProjectN.Window;
using ProjectN.Game;

namespace ProjectN.Game.Logic
{
	public abstract class TutorialModule
	{
		protected TutorialWindow window;
		protected TutorialData data;
		protected Transform arrow;
			
		public TutorialModule(TutorialWindow window, TutorialData data, bool needArrow) 
		{
			this.window = window;
			this.data = data;

			this.arrow = window.arrow;
			OOO.Active(arrow, needArrow);
			OOO.Rotation( arrow, 0f, 0f, 0f );
		}
		
		public virtual bool Begin()	
		{
			return true;
		}
		
		public virtual bool Loop()	
		{
			return true;
		}
		
		public virtual void End() 
		{
			
		}

		public virtual void OnWindowCallback(TutorialWindow.ClickTypes type)
		{
			
		}
	}
}
