/*
 * Collects the uids that helped unlock an episode; EpisodeState.AddHelpUnlock stops adding at
 * MaxHelpCount.
 */
using System.Collections.Generic;

namespace ProjectN.State.SubState
{
	public class UnlockHelp
	{
		public UnlockHelp()
		{
			fromUID = new List<string>();
		}

		public const int MaxHelpCount = 3;
		public List<string> fromUID
		{
			get;
			set;
		}
	}
}
