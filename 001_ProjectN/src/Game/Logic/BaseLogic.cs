/*
 * Stage rule contract: subclasses report whether a StageState counts as won or lost.
 */
namespace ProjectN.Game.Logic
{
	using UnityEngine;
	
	public abstract class BaseLogic
	{
		public abstract bool Achieved(StageState state);
		public abstract bool Fail(StageState state);
	}
}
