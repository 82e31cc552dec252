/*
 * This is the mutable record of a single play of a stage: its flags, score, move and time
 * counters, continues, boosts and collection targets. Several values are derived rather than
 * stored. The star rating comes from the StageData thresholds, the end volume adds bonus moves to
 * the stage limit, and the remaining volume depends on whether the mode counts time or moves.
 * Move-type counters clamp at zero when set.
 */
namespace ProjectN.Game
{
    using Helper;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;
    using UnityEngine;

    public class StageState
    {
        /// <summary>
        /// Used as bit flags through AddState, DelState and HasState; because None is 0,
        /// HasState(None) is always false.
        /// </summary>
        public enum States
        {
            None = 0,
            BoostSelect = 1
        }

        public enum Results
        {
            Clear,
            Fail,
            Leave
        }

        public StageData data;
        public int level;
        public bool isStart;
        public bool isPause;
        public bool isEnd;
        /// <summary>
        /// A request to leave that the stage loop later consumes, turning it into a Leave result.
        /// </summary>
        public bool isReservedEnd;
        public bool isNoMoreDrag;
        public bool isNearlyClear;
        public bool isCleared;
        public States State;

        public int score;
        public int chain;

        public int numContinue;

        /// <summary>
        /// Starts at 1 while numContinue starts at 0.
        /// </summary>
        public int maxContinue;

        public bool tutorialEnable;
		
        /// <summary>
        /// The constructor does not assign the boost lists, so they stay null until set.
        /// </summary>
        public List<Consts.ITEM_TYPE> boostTypes;
        public List<bool> boostEnables;
        public Results result;

        public int remainTurn;

        protected int moves;
        protected int bonusMoves;
        protected int numLastBonus;

        public float BeginTime_s;
        public float elapsedTime_s;

        /// <summary>
        /// Target and current counts per block type; the constructor seeds four keys, and only the
        /// mouse target comes from the stage data.
        /// </summary>
        public Dictionary<Block.Types, int> EndVolumeType;
        public Dictionary<Block.Types, int> CurVolumeType;

        /// <summary>
        /// Data must be non-null, because the constructor reads MouseNum from it.
        /// </summary>
        public StageState(StageData data, int level)
        {
            this.data = data;
            this.isStart = false;
            this.isPause = false;
            this.isEnd = false;
            this.isReservedEnd = false;
            this.isNoMoreDrag = false;
            this.isNearlyClear = false;
            this.State = States.None;
            this.level = level;
            this.numContinue = 0;
            this.maxContinue = 1;
            this.remainTurn = 0;
            this.numLastBonus = 0;
            
            this.EndVolumeType = new Dictionary<Block.Types, int>();
            this.CurVolumeType = new Dictionary<Block.Types, int>();

            this.EndVolumeType[Block.Types.mouse] = data.MouseNum;
            this.EndVolumeType[Block.Types.jelly] = 0;
            this.EndVolumeType[Block.Types.collection1] = 0;
            this.EndVolumeType[Block.Types.collection2] = 0;

            this.CurVolumeType[Block.Types.mouse] = 0;
            this.CurVolumeType[Block.Types.jelly] = 0;
            this.CurVolumeType[Block.Types.collection1] = 0;
            this.CurVolumeType[Block.Types.collection2] = 0;


        }

        /// <summary>
        /// True only after start, and only while the stage is neither ended nor paused.
        /// </summary>
        public bool IsPlaying
        {
            get { return (this.isStart == true) && (this.isEnd == false) && (this.isPause == false); }
        }

        public int ScoreA
        {
            get { return this.data.ScoreA; }
        }

        public int ScoreB
        {
            get { return this.data.ScoreB; }
        }

        public int ScoreC
        {
            get { return this.data.ScoreC; }
        }

        /// <summary>
        /// Thresholds are tested from highest to lowest. For example, with A=1000, B=2000, C=3000
        /// and a score of 2500, the C test fails and the B test passes, giving 2 stars.
        /// </summary>
        public int Star
        {
            get
            {
                int result = 0;
                if (score >= this.data.ScoreC)
                {
                    result = 3;
                }
                else if (score >= this.data.ScoreB)
                {
                    result = 2;
                }
                else if (score >= this.data.ScoreA)
                {
                    result = 1;
                }

                return result;
            }
        }

        public int Moves
        {
            get
            {
                return moves;
            }
            set
            {
                // Negative values are stored as 0; setting Moves to -3 leaves it at 0.
                moves = Math.Max(0, value);
            }
        }

        public int BonusMoves
        {
            get
            {
                return bonusMoves;
            }
            set
            {
                bonusMoves = Math.Max(0, value);
            }
        }

        public int NumLastBonus
        {
            get
            {
                return numLastBonus;
            }
            set
            {
                numLastBonus = Math.Max(0, value);
            }
        }

        public EndTypes EndType
        {
            get
            {
                return data.Endtype;
            }
        }

        /// <summary>
        /// The stage's limit extended by any bonus moves, for example 20 + 5 = 25.
        /// </summary>
        public int EndVolume
        {
            get 
            {
                return data.EndVolume + BonusMoves;
            }
        }

        /// <summary>
        /// In Time mode this subtracts the truncated elapsed seconds: 60 - (int)12.7 = 48.
        /// Otherwise it subtracts the moves used, so 25 - 30 gives 0, because the result never
        /// drops below zero.
        /// </summary>
        public int EndRemainVolume
        {
            get
            {
                if (data.ModeType == ModeTypes.Time)
                {
                    return Mathf.Max(this.EndVolume-(int)elapsedTime_s, 0);
                }
                else
                {
                    return Mathf.Max(this.EndVolume - this.Moves, 0);
                }
            }
        }

        public void AddState(States value)
        {
            // Bitwise OR keeps any flags already set.
            State |= value;
        }

        public void DelState(States value)
        {
            // Clears only the given bits.
            State &= ~value;
        }

        public bool HasState(States value)
        {
            return (State & value) != 0;
        }
    }
}
