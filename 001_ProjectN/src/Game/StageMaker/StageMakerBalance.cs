/*
 * Measures a stage's difficulty by letting an automatic player play it a given number of times and
 * storing the averaged results. Balance starts a coroutine that runs the games one after another.
 * Each game adds to the shared counters through Record when the stage reports its end. After the
 * loop, the averages are written to two JSON files and OnEnd is invoked with whether a game was
 * left.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using Newtonsoft.Json;
using ProjectN.Game.Logic;
using System.Linq;
using ProjectN.Helper;


namespace ProjectN.Game.StageMaker
{
	/// <summary>
	/// The averaged results of one stage; id is also the key under which the entry is saved.
	/// </summary>
	public class StageMakerBalanceData
	{
		public string	id	= null;
		public float	success	= 0.0f;
		public float	score	= 0.0f;
		public float	star	= 0.0f;
		public float	turn	= 0.0f;
		public float	fuuu	= 0.0f;

		public

		override
		string ToString()
		{
			return id + string.Format( " 성공률:{0}, 점수: {1}, 별: {2}, 남은턴: {3}, FUUU: {4}, ", success, score, star, turn, fuuu );
		}
	}


	public class StageMakerBalance
		:
		MonoBehaviour
	{
		public	const string
		FILENAME			= "balance_data.txt",
		FILENAME_CVS		= "balance_data_to_excel.txt";

		/// <summary>
		/// Reloaded from disk on every RecordData call, so entries from earlier runs are kept.
		/// </summary>
		Dictionary<string, StageMakerBalanceData> record;

		int score;
		int star;
		int turn;
		int succ;

		int numNearlyClear;

		bool isLeave = false;

		public	System.Action<bool>	OnEnd;

		public

		void
		Balance(
			string		stageid,
			StageData	data,
			int			count
		)
		{
			StartCoroutine( BalanceLogic(stageid, data, count) );
		}

		IEnumerator
		BalanceLogic(
			string		stageid,
			StageData	data,
			int			count
		)
		{
			// The counters are reset for each Balance run; Record adds to them from each game's
			// end callback.
			this.score	= this.star	= this.turn	= this.succ	= 0;

			this.numNearlyClear	= 0;

			this.isLeave = false;

			int i=0;
			while ( i < count )
			{
				yield
				return
				StartCoroutine(
					OneGame( data )
				);

				yield return new WaitForSeconds( 1f );

				++i;

				// A Leave result ends the loop early; the averages below divide by the games
				// played, the left one included, as Record counted it.
				if ( this.isLeave  ) break;
			}

			// With count 0 the loop never runs, i stays 0, and these float divisions give NaN.
			float successRate	=	this.succ	/	(float)	i;
			float scoreAvg		=	this.score	/	(float)	i;
			float starAvg		=	this.star	/	(float)	i;
			float turnAvg		=	this.turn	/	(float)	i;

			string diff			=	GetDifficultyText( successRate );

			// Integer division: games not cleared per nearly-cleared game, with 1 as the smallest
			// divisor. Example: 10 games, 2 clears and 3 nearly-clear games give 8 / 3 = 2.
			int fuuuAvg		=	(i - succ) / Mathf.Max(this.numNearlyClear, 1);

			var bd = new StageMakerBalanceData() {
				id		= stageid,
				success	= successRate,
				score	= scoreAvg,
				star	= starAvg,
				turn	= turnAvg,
				fuuu	= fuuuAvg
			};

			this.RecordData( stageid, bd );

			Debug.Log(bd.ToString( ) + "난이도: " + diff);

			if ( OnEnd != null ) OnEnd( isLeave );
		}

		IEnumerator
		OneGame(
			StageData data
		)
		{
			var stage = MonoSingleton<StageController>.Instance;

			var logic = new StageMakerBalanceLogic();

			bool isEnd = false;
			StageState	state	= null;

			// The end callback reads the captured variable state when it runs, so this works only
			// if the game ends after the assignment below.
			stage
			.BeginGame<AutoBalanceBrain>(
				data,
				-1,
				null,
				null,
				false,
				true,
				(result) =>
				{
					isEnd = true;
					this.Record( state );

					if (state.result == StageState.Results.Leave)	isLeave = true;
				}
			);

			state = stage.State;

			logic.Init(stage.Logic, stage.Logic.BlockContainer, stage.Logic.BlockLogic, data);

			while ( ! isEnd )
			{
				// A move is tried only while the game runs and input is unlocked; otherwise the
				// loop just waits a frame.
				if ( state.isStart && ! state.isEnd )
				{
					if ( ! StageLogic.InputLock )
					{
						var blockChain = logic.GetBlockChain();

						int count = blockChain.Count;

						Vector3 pos = Vector3.zero;

						// The move is replayed as input: a press on the first block, a drag
						// through every block of the chain (the first one included), then a
						// release on the last block after 0.1 seconds. Index 0 is read directly,
						// so the chain must not be empty.
						pos = blockChain[0].transform.localPosition;
						stage.Logic.Notify( InputReceiver.InputState.Press, pos );

						foreach( var it in blockChain )
						{
							pos = it.transform.localPosition;
							stage.Logic.Notify( InputReceiver.InputState.Drag, pos );
						}

						yield return new WaitForSeconds( 0.1f );

						pos =  blockChain[count - 1].transform.localPosition;
						stage.Logic.Notify( InputReceiver.InputState.DragEnd, pos );
					}
				}

				yield return null;
			}
		}

		void Record(StageState state)
		{
			this.score	+= state.score;
			this.star	+= state.Star;
			// EndRemainVolume is summed as the remaining turns, and a game counts as a success
			// only with the Clear result.
			this.turn	+= state.EndRemainVolume;
			this.succ	+= state.result == StageState.Results.Clear ? 1 : 0;
			this.numNearlyClear	+= StageHelper.IsNearlyClear( state ) ? 1 : 0;
		}

		string GetDifficultyText(float p)
		{
			string diff = string.Empty;

			// Success-rate thresholds are checked lowest first: 0.03 gives hard, 0.12 gives easy,
			// 0.25 gives very easy.
			if      ( 0.05 > p)	diff = "hard";
			else if ( 0.10 > p)	diff = "medium";
			else if ( 0.15 > p)	diff = "easy";
			else if ( 0.20 > p)	diff = "considerably easy";
			else 				diff = "very easy";

			return diff;
		}


		void
		RecordData(
			string					stageid,
			StageMakerBalanceData	data
		)
		{
			// Both paths are relative, so the files are written to the process's working
			// directory. The keyed dictionary goes to FILENAME and the plain list of values to
			// FILENAME_CVS; an existing entry for stageid is overwritten.
			if ( File.Exists(FILENAME) )
			{
				var jsonString	=	File.ReadAllText( FILENAME );

				record	=	JsonConvert.DeserializeObject<Dictionary<string, StageMakerBalanceData>>( jsonString );
			} else
			{
				record	= new Dictionary<string,StageMakerBalanceData>();
			}

			record[stageid]	= data;

			var serializeData	=	JsonConvert.SerializeObject( record );
			var serializeData2	=	JsonConvert.SerializeObject( record.Values.ToList() );

			File.WriteAllText( FILENAME, serializeData	);
			File.WriteAllText( FILENAME_CVS, serializeData2	);
		}
	}
}
