/*
 * Runs a collect goal: plain blocks created on way-in cells are turned into collection1 or
 * collection2 blocks, and collection blocks that land on way-out cells are exploded. Init reads
 * the targets, caps and way cells from StageData and hooks three stage events. OnCreateBlock does
 * the conversion, OnLandingBlock removes arrivals, and OnDeleteBlock counts every deleted
 * collection block and frees its screen slot. numRemain1/2 fall as collections are made, curNum1/2
 * rise as they are deleted, and Achieved compares curNum1/2 against the required counts.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Extension;

namespace ProjectN.Game.Logic
{

    public class CollectLogic : ModeLogic
    {
        /// <summary>
        /// Margin subtracted from state.EndRemainVolume when computing the creation chance; the
        /// smaller divisor raises the chance, so remaining collections tend to be made before the
        /// end.
        /// </summary>
        protected const int ensureLastTurn = 4;

        protected StageLogic stage;
        protected BlockContainer container;
        protected BlockLogic logic;
        protected StageView view;
        protected StageState state;
        protected bool active;
        protected List<BlockPos> wayInList;
        protected List<BlockPos> wayOutList;
        /// <summary>
        /// Collection blocks deleted so far, per type; Achieved compares these with numRequired1/2.
        /// </summary>
        protected int curNum1;
        protected int curNum2;
        protected int numRequired1;
        protected int numRequired2;
        /// <summary>
        /// Collections still to be created, per type; decremented in OnCreateBlock, and creation
        /// stops once both reach zero.
        /// </summary>
        protected int numRemain1;
        protected int numRemain2;
        /// <summary>
        /// If more than createPerTurn moves pass after lastCreateTurn, the next way-in block is
        /// converted regardless of chance.
        /// </summary>
        protected int createPerTurn;
        protected int lastCreateTurn;
        /// <summary>
        /// Cap on live collection blocks; curNumOnScreen counts those created minus those deleted.
        /// </summary>
        protected int numOnScreen;
        protected int curNumOnScreen;

        public CollectLogic()
        {
        }

        public override void Init(StageLogic stage, BlockContainer container, BlockLogic logic, StageView view, StageState state, StageData data)
        {
            this.stage = stage;
            this.container = container;
            this.logic = logic;
            this.view = view;
            this.state = state;
            this.active = true;
            curNum1 = 0;
            curNum2 = 0;
            numRequired1 = data.Collect1Num;
            numRequired2 = data.Collect2Num;
            numRemain1 = numRequired1;
            numRemain2 = numRequired2;
            this.numOnScreen = data.CollectsNumOnScreen;
            curNumOnScreen = 0;
            this.createPerTurn = data.CollectsPerTurn;
            this.lastCreateTurn = 0;
            this.stage.CreateBlockEvent += OnCreateBlock;
            this.stage.DeleteBlockEvent += OnDeleteBlock;
            this.stage.CollectBlockEvent += OnLandingBlock;
            this.wayInList = new List<BlockPos>();
            this.wayOutList = new List<BlockPos>();
            // Way cells come from BlockList entries with collect_wayin or collect_wayout actions;
            // only way-out cells get a visible marker in the FX layer.
            foreach (var action in data.BlockList)
            {
                if (action.action == ProjectN.Game.StageMaker.Actions.collect_wayin)
                    this.wayInList.Add(new BlockPos(action.col, action.row));
                else if (action.action == ProjectN.Game.StageMaker.Actions.collect_wayout)
                {
                    this.wayOutList.Add(new BlockPos(action.col, action.row));
                    view.FxLayer.AddCustom("block_wayout", action.col, action.row);
                }
            }
            // Outside the tutorial, one collection is forced at start on a way-in cell, if one
            // holds a plain block with no effect.
            if(!stage.InTutorial)
                CreateOneCollection();

            // A material target is bound only for a type with a positive count, so a stage can ask
            // for one type alone.
            if (this.numRequired1 > 0)
                stage.BindMaterial(Block.Types.collection1, 0, this.numRequired1);
            if (this.numRequired2 > 0)
                stage.BindMaterial(Block.Types.collection2, 0, this.numRequired2);
        }

        /// <summary>
        /// If the screen was full, lastCreateTurn restarts at the current move, so the
        /// createPerTurn wait counts from when room opened, not from the last creation.
        /// </summary>
        public void OnDeleteBlock(Block block)
        {
            switch (block.Type)
            {
                case Block.Types.collection1:
                    if (curNumOnScreen == numOnScreen)
                        lastCreateTurn = state.Moves;
                    ++curNum1;
                    --curNumOnScreen;
                    stage.UpdateMaterial(Block.Types.collection1, this.curNum1);
                    break;
                case Block.Types.collection2:
                    if (curNumOnScreen == numOnScreen)
                        lastCreateTurn = state.Moves;
                    ++curNum2;
                    --curNumOnScreen;
                    stage.UpdateMaterial(Block.Types.collection2, this.curNum2);
                    break;
            }
        }

        /// <summary>
        /// Handles CollectBlockEvent: a collection block resting on a way-out cell flies to the top
        /// bar from its viewport position and is exploded through BlockLogic.
        /// </summary>
        protected void OnLandingBlock(Block block)
        {
            if (block.Type == Block.Types.collection1 || block.Type == Block.Types.collection2)
            {
                bool ignite = wayOutList.Any(x => x.Column == block.Column && x.Row == block.Row);
                if (ignite)
                {
                    var cam = tk2dCamera.Instance.camera;
                    Vector3 screenPos = cam.WorldToViewportPoint(block.transform.position);
                    string spriteName = BlockUtil.SpriteName(block);
                    view.TopBar.BeginMaterialAnimation(block.Type, spriteName, screenPos);
                    logic.ExplodeBlock(block);
                }
            }
        }

        /// <summary>
        /// Handler for CreateBlockEvent; applies the chance rule without forcing.
        /// </summary>
        protected void OnCreateBlock(Block block)
        {
            OnCreateBlock(block, false);
        }

        /// <summary>
        /// Converts a new block only when every gate passes, in order: the screen cap, something
        /// left to create, a way-in cell, then the chance test; a rejected block stays plain.
        /// </summary>
        protected void OnCreateBlock(Block block, bool force)
        {
            if (curNumOnScreen >= numOnScreen)
                return;
            int numRemain = numRemain1 + numRemain2;
            if (numRemain <= 0)
                return;
            bool onWayIn = this.wayInList.Any(x => x.Column == block.Column && x.Row == block.Row);
            if (!onWayIn)
                return;
            // Spreads the remaining collections over the volume left minus the margin. Example: 3
            // remaining and EndRemainVolume 16 give volume 12 and prob 0.25; with EndRemainVolume
            // 4 the volume is 0, the divisor becomes 1 and prob is 3.
            int volume = state.EndRemainVolume - ensureLastTurn;
            float prob = (float)numRemain / (float)(volume > 0 ? volume : 1);
            // Forcing, or a wait longer than createPerTurn moves, lifts a low chance to 1.
            // Example: with lastCreateTurn 5 and createPerTurn 3, move 9 lifts prob (8 < 9), but
            // move 8 keeps it.
            if (prob < 1f && force)
                prob = 1f;
            if (prob < 1f && lastCreateTurn + createPerTurn < state.Moves)
                prob = 1f;
            if (!OOO.Probability1(prob))
                return;

            // Only a live plain block is converted; a special or dying block stays as it is.
            if (block != null && block.IsDie == false && block.Type == Block.Types.block)
            {
                // The type is picked in proportion to what is left: 2 of collection1 and 6 of
                // collection2 give rate1 0.25.
                float rate1 = (float)numRemain1 / (float) numRemain;
                if (OOO.Probability1(rate1))
                {
                    block.Init(Block.Types.collection1, Block.Colors.none, 1);
                    block.Effect = Block.Effects.None;
                    numRemain1 -= 1;
                    OOO.PlaySound(SoundType.drop1_fall);
                }
                else
                {
                    block.Init(Block.Types.collection2, Block.Colors.none, 1);
                    block.Effect = Block.Effects.None;
                    numRemain2 -= 1;
                    OOO.PlaySound(SoundType.drop1_fall);
                }
                // A creation fills a screen slot and restarts the createPerTurn wait.
                ++curNumOnScreen;
                lastCreateTurn = state.Moves;
            }
        }

        /// <summary>
        /// Walks the way-in cells in the order Shuffle(1) returns and forces creation on the first
        /// plain block with no effect, then stops. Forcing still leaves the cap, remaining and
        /// position checks in place, and an empty way-in list returns at once.
        /// </summary>
        protected void CreateOneCollection()
        {
            if (wayInList != null && wayInList.Count < 1)
                return;
            var wayin = wayInList.Shuffle(1);
            foreach (var way in wayin)
            {
                var block = container.GetBlock(way.Column, way.Row);
                if (block != null && block.Type == Block.Types.block && block.Effect == Block.Effects.None)
                {
                    OnCreateBlock(block, true);
                    break;
                }
            }
        }

        /// <summary>
        /// Met once both counts reach their targets; a type with a zero target counts as met from
        /// the start.
        /// </summary>
        public override bool Achieved(StageState state)
        {
            return (curNum1 >= numRequired1 && curNum2 >= this.numRequired2);
        }

        /// <summary>
        /// This mode never reports failure on its own.
        /// </summary>
        public override bool Fail(StageState state)
        {
            return false;
        }
    }

}
