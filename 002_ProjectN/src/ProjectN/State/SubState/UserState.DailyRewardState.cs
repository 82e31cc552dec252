using System.Collections.Generic;
using ProjectN.Helper;
using ProjectN.GameData;

namespace ProjectN.State.SubState
{
	/// <summary>
	/// Daily stamp: one reward a day, in DailyRewardData order. Going
	/// Consts.DailyRewardResetInterval without a claim, or a new day after the last reward of the
	/// table, starts the row again.
	/// </summary>
	public class DailyRewardState
	{
		/// <summary>
		/// When each reward of the current row was claimed.
		/// </summary>
		public List<int> RewardPaymentDates
		{
			get;
			set;
		}

		/// <summary>
		/// Rewards claimed in the current row; after a claim it is that reward's index + 1.
		/// </summary>
		public int RewardCount
		{
			get { return RewardPaymentDates == null ? 0 : RewardPaymentDates.Count; }
		}

		public void Update()
		{
			if ( RewardPaymentDates == null )
				RewardPaymentDates = new List<int>();
			if ( RewardPaymentDates.Count == 0 )
				return;

			int now = Timestamp.ToTimestamp( true );
			int last = RewardPaymentDates[ RewardPaymentDates.Count - 1 ];

			bool expired = now - last >= Consts.DailyRewardResetInterval;
			bool rowDone = RewardPaymentDates.Count >= DailyRewardData.Instance.RewardMap.Count && IsNewDay( last, now );
			if ( expired || rowDone )
				RewardPaymentDates.Clear();
		}

		public bool CanReward()
		{
			if ( RewardPaymentDates == null || RewardPaymentDates.Count == 0 )
				return true;

			return IsNewDay( RewardPaymentDates[ RewardPaymentDates.Count - 1 ], Timestamp.ToTimestamp( true ) );
		}

		public int GetRewardIndex()
		{
			return RewardCount;
		}

		public void AddRewardPaymentDate()
		{
			if ( RewardPaymentDates == null )
				RewardPaymentDates = new List<int>();

			RewardPaymentDates.Add( Timestamp.ToTimestamp( true ) );
		}

		// Days are counted as whole Consts.DailyRewardInterval spans, as Counter counts them.
		protected static bool IsNewDay( int last, int now )
		{
			return last / Consts.DailyRewardInterval < now / Consts.DailyRewardInterval;
		}
	}
}
