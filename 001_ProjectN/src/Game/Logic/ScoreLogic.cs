/*
 * Tracks stage-wide goals and the outcome. It totals jelly HP as the jelly target, counts jelly
 * hits, grants bonus moves on continue, shows combo praise after each matching round and starts a
 * hint at set remaining counts. Init hooks these handlers to StageLogic events, so all updates
 * arrive through them. Achieved and Fail read the shared StageState, and Fail also records the
 * failure reason in stage.failReason.
 */
using ProjectN.Helper;
using System;
using UnityEngine;

namespace ProjectN.Game.Logic
{
    public class ScoreLogic : BaseLogic
    {
        protected StageLogic stage;
        protected BlockContainer container;
        protected BlockLogic logic;
        protected StageView view;
        protected StageState state;
        protected StageData data;

        protected int chain;

        /// <summary>
        /// Init must run before any event fires; it also reads the board once to set the jelly
        /// target.
        /// </summary>
        public void Init(StageLogic stage, BlockContainer container, BlockLogic logic, StageView view, StageState state, StageData data)
        {
            this.stage = stage;
            this.container = container;
            this.logic = logic;
            this.view = view;
            this.state = state;
            this.data = data;

            chain = 0;

            InitEndVolume(data, state);

            this.stage.AttackBlockEvent += UpdateVolume;
            this.stage.StartMatchingEvent += UpdateEndVolume;

            this.stage.StartMatchingEvent += OnStartMatching;
            this.stage.EndMatchingEvent += OnEndMatching;

            this.stage.Event.ContinueEvent += OnContinue;
        }


        private void InitEndVolume(StageData data, StageState state)
        {
            // Every jelly's HP adds to the target; for example, two jellies with HP 2 and 1 make
            // 3.
            container.ForeachAllBlocks((col, row, block) =>
            {
                if (block != null)
                {
                    if (block.Type == Block.Types.jelly)
                    {
                        state.EndVolumeType[Block.Types.jelly] += block.Hp;
                    }
                }
            });

            // The jelly counter is only shown in Jelly mode.
            if (data.ModeType == ModeTypes.Jelly)
            {
                BindMaterialUI(Block.Types.jelly);
            }
        }

        private void BindMaterialUI(Block.Types type)
        {
            if (type == Block.Types.none)
            {
                return;
            }

            if (view != null)
            {
                view.TopBar.BindMaterialType(type, state.CurVolumeType[type], state.EndVolumeType[type]);
            }
        }




        /// <summary>
        /// Each attack on a jelly raises the current count by one and refreshes the top bar, so a
        /// jelly with HP 2 takes two hits to count fully.
        /// </summary>
        private void UpdateVolume(Block block)
        {
            var type = block.Type;

            if (type == Block.Types.jelly)
            {
                ++state.CurVolumeType[Block.Types.jelly];
                view.TopBar.UpdateMaterialUI(type, state.CurVolumeType[type], state.EndVolumeType[type]);
            }
        }

        // 撤销增加最大步数
        private void OnContinue(StageLogic.FailReasons reason)
        {
            switch (reason)
            {
                case StageLogic.FailReasons.Time:
                    // 时间切换到手数
                    state.BonusMoves += 10;
                    break;
                case StageLogic.FailReasons.Score:
                case StageLogic.FailReasons.Mouse:
                case StageLogic.FailReasons.Jelly:
                case StageLogic.FailReasons.Collect:
                    // The other goal failures grant 5 extra moves; NoDrag and any reason not
                    // listed grant none.
                    state.BonusMoves += 5;
                    break;
            }
        }

        private void OnStartMatching()
        {
            chain = 0;
        }

        private void OnEndMatching()
        {
            // The round's chain is read from state; a chain below 4 plays nothing.
            var chain = state.chain;

            if (chain == 4)
            {
                OOO.PlaySound(SoundType.good_voice);
                view.FxLayer.AddText("text_good");
            }
            else if (chain == 5)
            {
                OOO.PlaySound(SoundType.great_voice);
                view.FxLayer.AddText("text_great");
            }
            else if (chain == 6)
            {
                OOO.PlaySound(SoundType.perfect_voice);
                view.FxLayer.AddText("text_perfect");
            }
            else if (chain > 6)
            {
                OOO.PlaySound(SoundType.wonderful_voice);
                view.FxLayer.AddText("text_wonderful");
            }
        }

        private void UpdateEndVolume()
        {
            // 时间模式不检查
            if (data.ModeType == ModeTypes.Time)
            {
                return;
            }
            
            int remain = state.EndRemainVolume;

            // Hints start only when exactly 5 or 10 remain.
            if (remain == 5 || remain == 10)
            {
                view.hint.Begin(state);
            }
        }

        /// <summary>
        /// Advances state.Moves, which MouseLogic compares with its last placement turn.
        /// </summary>
        public void UpdateMoves()
        {
            ++state.Moves;
        }

        public override bool Achieved(StageState state)
        {
            bool success = false;

            // When StageHelper.NeedLastBonus holds, reaching ScoreA is enough; otherwise the
            // remaining volume must also be used up.
            if (StageHelper.NeedLastBonus(state))
            {
                success = state.ScoreA <= state.score;
            }
            else
            {
                success = state.EndRemainVolume <= 0 && state.ScoreA <= state.score;
            }

            return success;
        }

        public override bool Fail(StageState state)
        {
            // Running out of remaining volume fails the stage, and the reason is taken from the
            // mode.
            bool ret = state.EndRemainVolume <= 0;

            if (ret)
            {
                if (state.data.ModeType == ModeTypes.Score)
                {
                    stage.failReason = StageLogic.FailReasons.Score;
                }
                if (state.data.ModeType == ModeTypes.Jelly)
                {
                    stage.failReason = StageLogic.FailReasons.Jelly;
                }
                if (state.data.ModeType == ModeTypes.Mouse)
                {
                    stage.failReason = StageLogic.FailReasons.Mouse;
                }
                if (state.data.ModeType == ModeTypes.Collect)
                {
                    stage.failReason = StageLogic.FailReasons.Collect;
                }
                if (state.data.ModeType == ModeTypes.Time)
                {
                    stage.failReason = StageLogic.FailReasons.Time;
                }
            }

            var nodrag = state.isNoMoreDrag;

            // Checked last, so NoDrag replaces any mode reason set above when both hold.
            if (nodrag)
            {
                stage.failReason = StageLogic.FailReasons.NoDrag;
            }

            return ret || nodrag;
        }
    }
}
