/*
 * Small stage rules: which modes get the end-of-stage bonus, whether a failed run came close to
 * its goal, and building a StageState for a level with its boost items and their unlock flags.
 */
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using Galnovik;

using ProjectN;
using static ProjectN.Consts;
using ProjectN.Game;

namespace ProjectN.Helper
{
	public static class StageHelper
	{
		public static bool NeedLastBonus(StageState state)
		{
			ModeTypes type = state.data.ModeType;

			// Infinity and Time modes get no last bonus; every other mode does.
			return !(type == ModeTypes.Infinity || type == ModeTypes.Time);
		}

		public static bool IsNearlyClear(StageState state)
		{
			// Only failed runs can count as nearly cleared.
			if (state.result != StageState.Results.Fail) {
				return false;
			}
			
			float percent = 0;

			var cur = state.CurVolumeType;
			var end = state.EndVolumeType;

			switch (state.data.ModeType) {
				case ModeTypes.Score:
					// For example, a score of 650 against a ScoreA of 1000 gives 0.65, which is
					// above 0.6, so the result is true.
					percent = (float)state.score / (float)state.data.ScoreA;
					break;
				case ModeTypes.Jelly:
					percent = (float)cur[Block.Types.jelly] / (float)end[Block.Types.jelly];
					break;
				case ModeTypes.Mouse:
					percent = (float)cur[Block.Types.mouse] / (float)end[Block.Types.mouse];
					break;
				case ModeTypes.Collect:
					percent = (float)(cur[Block.Types.collection1] + cur[Block.Types.collection2]) / 
								(float)(end[Block.Types.collection1] + end[Block.Types.collection2]);
					break;
			}
			
			// Modes not in the switch keep percent at 0 and return false.
			return percent > 0.6f;
		}

		public static StageState CreateStageState(int level, List<ITEM_TYPE> boostTypes)
		{
			StageData tempdata = StageDataProvider.Get(level);
			StageState tempState = new StageState(tempdata, level);

			var boostLevels = StageDataProvider.BoostUnlockLevels();

			tempState.boostTypes = boostTypes;
			// One flag per unlock level, true once that level is reached: unlock levels [3, 7, 12]
			// at level 7 give [true, true, false].
			tempState.boostEnables = boostLevels == null ? new List<bool>() : boostLevels.Select(x => x <= level).ToList();

			return tempState;
		}
	}
}
