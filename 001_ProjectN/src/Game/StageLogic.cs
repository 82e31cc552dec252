/*
 * Drives one stage. Init builds the board, the block logic, a mode-specific logic and a set of
 * helper logics in a fixed order, and all of them share the same container, view and state. Touch
 * input enters through Notify, and the drag logic turns a finished drag into a TryMatching call.
 * Each move then runs as a coroutine that scores, refills, merges four-block groups, judges the
 * end and reshuffles. A static lock counter blocks input while any such coroutine runs, and events
 * let other code react to block creation, deletion, matching and the end of each move.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ProjectN.Game.Logic;
using static ProjectN.Consts;

namespace ProjectN.Game
{
    public partial class StageLogic : MonoBehaviour, IInitializer
    {
        public delegate void InputEventHandler(InputReceiver.InputState input, BlockPos pos);
        public delegate void BlockEventHandler(Block block);
        public delegate void NormalEventHandler();

        /// <summary>
        /// Must be assigned before Awake, which reads view.BlockParent.
        /// </summary>
        public StageView view;
        public StageEvent Event;

        ////////////// etc object
        protected BlockLogic logic;
        protected BlockContainer container;

        protected StageData data;
        /// <summary>
        /// Set by Init. Update does nothing while it is null.
        /// </summary>
        protected StageState state;

        ////////////// Logic
        protected ScoreLogic scoreLogic;
        protected CaramelLogic caramelLogic;
        protected DragLogic dragLogic;
        protected RegenLogic regenLogic;
        protected BombLogic bombLogic;
        protected CreamLogic creamLogic;
        public MatchLogic matchLogic;
        protected RelocationLogic relocationLogic;
        protected BoostLogic boostLogic;
        protected DragHelpLogic dragHelpLogic;
        protected TutorialLogic tutorialLogic;
        protected ModeLogic modeLogic;

        public BlockContainer BlockContainer
        {
            get { return container; }
        }

        public BlockLogic BlockLogic
        {
            get { return logic; }
        }

        /// <summary>
        /// Raised through the Invoke methods below. ResetEvent clears all of them on each Init.
        /// </summary>
        public event BlockEventHandler CreateBlockEvent;
        public event BlockEventHandler DeleteBlockEvent;
        public event BlockEventHandler AttackBlockEvent;
        public event BlockEventHandler CollectBlockEvent;
        // 매칭 시작
        public event NormalEventHandler StartMatchingEvent;
        // 매칭 끝
        public event NormalEventHandler EndMatchingEvent;
        // 재배치 끝, 한 단위 끝
        public event NormalEventHandler EndRelocationEvent;
        /// <summary>
        /// Receives the input phase with the touched cell, after the drag logic and the drag helper
        /// have handled the input.
        /// </summary>
        public event InputEventHandler InputEvent;

        /// <summary>
        /// Going to the background releases any drag in progress, as Pause does.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                if (dragLogic != null)
                {
                    dragLogic.DragRelease();
                }
            }
        }

        /// <summary>
        /// Each Invoke method checks for subscribers first, because invoking an event with no
        /// handlers would throw.
        /// </summary>
        public void InvokeCreateBlockEvent(Block block)
        {
            if (CreateBlockEvent != null)
            {
                CreateBlockEvent(block);
            }
        }

        public void InvokeDeleteBlockEvent(Block block)
        {
            if (DeleteBlockEvent != null)
            {
                DeleteBlockEvent(block);
            }
        }

        public void InvokeAttackBlockEvent(Block block)
        {
            if (AttackBlockEvent != null)
            {
                AttackBlockEvent(block);
            }
        }

        public void InvokeCollectBlockEvent(Block block)
        {
            if (CollectBlockEvent != null)
            {
                CollectBlockEvent(block);
            }
        }

        public void InvokeStartMatchingEvent()
        {
            if (StartMatchingEvent != null)
            {
                StartMatchingEvent();
            }
        }

        public void InvokeEndMatchingEvent()
        {
            if (EndMatchingEvent != null)
            {
                EndMatchingEvent();
            }
        }

        public void InvokeEndRelocationEvent()
        {
            if (EndRelocationEvent != null)
            {
                EndRelocationEvent();
            }
        }

        /// <summary>
        /// Init calls this so handlers from a previous stage don't fire on the new one. It also
        /// resets the StageEvent object.
        /// </summary>
        public void ResetEvent()
        {
            DeleteBlockEvent = null;
            CreateBlockEvent = null;
            AttackBlockEvent = null;
            CollectBlockEvent = null;
            StartMatchingEvent = null;
            EndMatchingEvent = null;
            EndRelocationEvent = null;
            InputEvent = null;

            Event.Reset();
        }

        public void Pause()
        {
            if (dragLogic != null)
            {
                dragLogic.DragRelease();
            }
        }

        /// <summary>
        /// The container and the StageEvent are created once per component, before any Init.
        /// </summary>
        private void Awake()
        {
            container = new BlockContainer(view.BlockParent);
            Event = new StageEvent();

        }
        /// <summary>
        /// Play time counts only while the stage is playing and no tutorial is running. Once a
        /// state exists, the view refreshes every frame either way.
        /// </summary>
        private void Update()
        {
            if (state != null)
            {
                if (state.IsPlaying && !InTutorial)
                {
                    state.elapsedTime_s += Time.deltaTime;
                }
                view.UpdateState(state);
            }
        }

        ////////// Init
        public void Init(StageData data, StageState state)
        {
            // Init sets up a whole stage. The order of the steps below matters, as the inline
            // notes say.
            this.data = data;
            this.state = state;

            // Blocks and effects left on the board by the previous stage go back to their pools.
            StartCoroutine(Initialize());

            //////////////////////
            logic = new BlockLogic();

            // Events from the previous stage are cleared before the new logics are built.
            ResetEvent();

            // The mouse count is forced to 0 in every mode except mouse mode.
            if (data.ModeType != ModeTypes.Mouse)
            {
                data.MouseNum = 0;
            }
            // Sets the number of block colours for this stage in a static value read through
            // BlockUtil.
            BlockUtil.NumColor = data.NumBlock;

            // Board size is static configuration: 9×9 when the stage asks for it, otherwise the
            // defaults. It is set before the collider size, board scale and blocks below, which
            // are all sized from BlockConfig.
            if (data.NineByNine)
            {
                BlockConfig.Column = 9;
                BlockConfig.Row = 9;
            }
            else
            {
                BlockConfig.Column = BlockConfig.DefaultColumn;
                BlockConfig.Row = BlockConfig.DefaultRow;
            }

            var collider = view.TouchInput.GetComponent<BoxCollider>();
            // The touch area is the board size plus fixed margins of 85 in width and 282 in
            // height.
            OOO.ColliderSize(collider, BlockConfig.BoardWidth + 85, BlockConfig.BoardHeight + 282);

            OOO.Scale(view.Board, BlockConfig.BoardScale);

            //////
            view.Init(state, data);
            // The order is: container, background, block logic (needs the container), mode logic
            // (after block logic), then the helper logics (after mode logic).
            InitBlockCon();
            InitBack();
            InitBlockLogic(data); // need containter
            InitModeLogic(data); // after blocklogic,
            InitLogic(data); // after modelogic

            // If the new board already has no possible move, block colours are changed before play
            // starts.
            if (relocationLogic.NeedRelocation())
            {
                relocationLogic.ChangeBlockColor();
            }

            // If there is still no move after that, dragging is marked as impossible.
            if (relocationLogic != null)
            {
                if (relocationLogic.NeedRelocation())
                {
                    state.isNoMoreDrag = true;
                }
            }

            // Input is hooked up only after the touch collider has been resized.
            InitInput();  // after touchinput

            // input lock count도 0로
            inputLockCount = 0;

            // 선택된 부스터 아이템으로 프리부스터
            InitBoost(state.boostTypes);
        }

        /// <summary>
        /// Starts the pool resets for blocks and effects without waiting for them, so this
        /// coroutine itself ends at once.
        /// </summary>
        public IEnumerator Initialize()
        {
            StartCoroutine(container.Initialize());
            StartCoroutine(view.FxLayer.Initialize());

            yield break;   // 코루틴에서는 모든 경로가 yield return으로 반환되어야 하기 때문에,,, 아무 의미없지만 넣음
        }

        /// <summary>
        /// Runs the same pool resets as Initialize, but can be called as a plain method.
        /// </summary>
        public void InitializePools()
        {
            StartCoroutine(container.Initialize());
            StartCoroutine(view.FxLayer.Initialize());
        }


        /// <summary>
        /// Applies the boosts chosen before the game. Tutorial stages skip them.
        /// </summary>
        public void InitBoost(List<Consts.ITEM_TYPE> boostTypes)
        {
            if (data.isTutorial)
            {
                return;
            }

            // Relies on InitLogic having created boostLogic, which is why Init calls this last.
            boostLogic.RunPreBoost(boostTypes);
        }

        private void InitBlockCon()
        {
            container.Init();
        }
        /// <summary>
        /// Does nothing if logic is null. Init always creates it before calling this.
        /// </summary>
        private void InitBlockLogic(StageData data)
        {
            if (logic != null)
            {
                logic.Init(this, view, container);
                // Gimmick blocks from the stage data are set up first, then ordinary blocks, entry
                // points and cell weights, in this fixed order.
                logic.InitGimmickBlocks(data.BlockList, data);
                logic.InitBlocks();
                logic.InitEntryPoint();
                logic.InitCellWeight();
            }
        }

        private void InitBack()
        {
            if (view != null)
            {
                view.Back.CreateTable(data);
            }
        }
        /// <summary>
        /// Each helper gets the same container, block logic, view and state, so they all act on one
        /// board. The score, bomb and cream logics also read stage data.
        /// </summary>
        private void InitLogic(StageData data)
        {
            // 튜토리얼 로직
            tutorialLogic = new TutorialLogic();
            tutorialLogic.Init(this, container, logic, view, state);

            // 캬라멜 로직
            caramelLogic = new CaramelLogic();
            caramelLogic.Init(this, container, logic, view, state);

            // 배점 관련 로직
            scoreLogic = new ScoreLogic();
            scoreLogic.Init(this, container, logic, view, state, data);

            // 드래그 관련 로직
            dragLogic = new DragLogic();
            dragLogic.Init(this, container, logic, view, state);
            // A finished drag calls TryMatching, which is how every move starts.
            dragLogic.dragCallback = TryMatching;

            // 재생성 관련 로직
            regenLogic = new RegenLogic();
            regenLogic.Init(this, container, logic, view, state);

            // 폭탄 로직
            bombLogic = new BombLogic();
            bombLogic.Init(this, container, logic, view, state, data);

            // 크림 관련 로직
            creamLogic = new CreamLogic();
            creamLogic.Init(this, container, logic, view, state, data.CreamDifficulty);

            // 매치 관련 로직
            matchLogic = new MatchLogic();
            matchLogic.Init(this, container, logic, view, state);

            // 부스트 관련 로직
            boostLogic = new BoostLogic();
            boostLogic.Init(this, container, logic, view, state);

            // 드래그 보조 로직
            dragHelpLogic = new DragHelpLogic();
            dragHelpLogic.Init(this, container, logic, view, state);

            // 재배치 관련
            relocationLogic = new RelocationLogic();
            relocationLogic.Init(this, container, logic, view, state);
        }

        /// <summary>
        /// Unknown mode types get EmptyLogic, so modeLogic is never null after this method.
        /// </summary>
        private void InitModeLogic(StageData data)
        {
            // 모드 관련
            switch (data.ModeType)
            {
                case ModeTypes.Collect:
                    modeLogic = new CollectLogic();
                    break;
                case ModeTypes.Mouse:
                    modeLogic = new MouseLogic();
                    break;
                case ModeTypes.Jelly:
                    modeLogic = new JellyLogic();
                    break;
                default:
                    modeLogic = new EmptyLogic();
                    break;
            }

            if (modeLogic != null)
            {
                modeLogic.Init(this, container, logic, view, state, data);
            }
        }

        //////// Input
        private void InitInput()
        {
            if (view != null)
            {
                // Uses Unity's object truth test, which is also false for a destroyed component.
                if (view.TouchInput)
                {
                    view.TouchInput.OnInput = Notify;
                }
            }
        }

        /// <summary>
        /// This counter is static, so every StageLogic shares it. Setting InputLock to true adds 1
        /// and setting it to false subtracts 1, and input stays locked while the count is not 0.
        /// Every true therefore needs exactly one matching false. For example, two overlapping
        /// coroutines raise the count to 2, and input reopens only after both finish. Init resets
        /// the count to 0.
        /// </summary>
        private static int inputLockCount = 0;
        public static bool InputLock
        {
            get { return inputLockCount != 0; }
            set { inputLockCount += value ? 1 : -1; }
        }


        /// <summary>
        /// Input is dropped while locked or while the stage isn't playing. Otherwise the drag
        /// logic, the drag helper and InputEvent subscribers receive it, in that order.
        /// </summary>
        public void Notify(InputReceiver.InputState input, Vector3 pos)
        {
            if (InputLock)
            {
                return;
            }

            if (state == null || !state.IsPlaying)
            {
                return;
            }

            // The position is truncated to integers before it is converted to a cell. Only
            // InputEvent gets the cell; the logics get the raw position.
            BlockPos cellPos = BlockUtil.Pos2Unit((int)pos.x, (int)pos.y);

            // 드래그는 항상
            if (dragLogic != null)
            {
                dragLogic.ProcessInput(input, pos);
            }

            // 부스트 아이템 사용중이라면
            if (dragHelpLogic != null)
            {
                dragHelpLogic.ProcessInput(input, pos);
            }

            if (InputEvent != null)
            {
                InputEvent(input, cellPos);
            }
        }

        //////////////////////////////////////// public methods
        public void Begin()
        {
            // Records the start time and flags the stage as started. The tutorial begins here too.
            state.BeginTime_s = Time.time;
            state.isStart = true;

            if (tutorialLogic != null)
            {
                tutorialLogic.Begin();
            }
        }

        public void End()
        {
            if (tutorialLogic != null)
            {
                tutorialLogic.End();
            }
        }

        /// <summary>
        /// The tutorial can reject the dragged blocks. Touch matches do nothing here.
        /// </summary>
        public void TryMatching(DraggedCellData data)
        {
            if (!tutorialLogic.CanMatch(data.list))
            {
                return;
            }

            switch (data.matchingType)
            {
                case MatchingTypes.Drag:
                    {
                        StartCoroutine(GenericMatching(data, NormalMatching(data)));
                    }
                    break;
                case MatchingTypes.Mix:
                    {
                        StartCoroutine(GenericMatching(data, GetMixMatching(data)));
                    }
                    break;
                case MatchingTypes.Touch:
                    {
                        // empty
                    }
                    break;
            }
        }

        /// <summary>
        /// Mix needs exactly two dragged blocks, both of the ordinary block type. Any other input
        /// returns null, which GenericMatching treats as no move.
        /// </summary>
        protected IEnumerator GetMixMatching(DraggedCellData data)
        {
            List<Block> blocks = data.list;

            if (blocks.Count != 2)
            {
                return null;
            }

            Block block0 = blocks[0];
            Block block1 = blocks[1];

            if (block0.Type != Block.Types.block)
            {
                return null;
            }

            if (block1.Type != Block.Types.block)
            {
                return null;
            }

            return matchLogic.GetMixMatching(block0, block1);
        }

        /// <summary>
        /// Runs one move: locks input, counts the move, runs the given match routine, adds the base
        /// score and waits for effects. It then refills, repeats four-block merges until none
        /// remain, and reshuffles if the stage isn't over. It ends by resetting the chain and
        /// releasing the lock.
        /// </summary>
        private IEnumerator GenericMatching(DraggedCellData data, IEnumerator otherLogic)
        {
            // A null routine returns before the lock is taken, so no move is counted and no events
            // fire.
            if (otherLogic == null)
            {
                yield break;
            }

            InputLock = true;

            // 매치 움직임 한수를 올려준다.
            if (scoreLogic != null)
            {
                scoreLogic.UpdateMoves();
            }

            // 매치 시작।
            InvokeStartMatchingEvent();

            // 블록 매치
            if (otherLogic != null)
            {
                yield return StartCoroutine(otherLogic);
            }

            // 기본 점수
            int numDrag = data.list.Count;
            // The base score uses the number of dragged blocks and is shown at the last one. For
            // example, a 5-block drag calls AddScore with num 5 at data.list[4]. NormalMatching
            // removes blocks only from its own copy, so this count still includes converted
            // blocks.
            if (numDrag > 0)
            {
                AddScore(data.matchingType, data.list[numDrag - 1], numDrag);
            }

            // 약간의 여유
            yield return new WaitForSeconds(0.2f);

            // 이펙트 연출 대기
            yield return StartCoroutine(matchLogic.WaitEffectAnimation());

            // 리젠
            yield return regenLogic.RunRegen();

            // 4 combine
            do
            {
                // Each pass clears isCombine. CombineBlocks4 sets it when it merged a group, so
                // merging and refilling repeat until a pass finds nothing.
                isCombine = false;
                yield return StartCoroutine(CombineBlocks4());
                yield return regenLogic.RunRegen();
            }
            while (isCombine);

            // 매치 끝
            InvokeEndMatchingEvent();

            // Reshuffling is considered only when the stage is neither won nor lost.
            bool isEnd = Achieved(state) || Fail(state);
            // 목적 달성 했는가 실패 했는가
            if (!isEnd)
            {
                // 재배치
                // 매치가 끝나거나 해서 매치 가능한 블록이 없는가
                if (state.EndRemainVolume > 0 && relocationLogic != null && relocationLogic.NeedRelocation())
                {
                    // Reshuffles only while EndRemainVolume is above 0 and the board has no
                    // possible move.
                    yield return relocationLogic.RunRelocation();
                }

                if (relocationLogic != null)
                {
                    // If the board is still stuck, whether after a reshuffle or because none was
                    // allowed, dragging is flagged as impossible.
                    if (relocationLogic.NeedRelocation())
                    {
                        state.isNoMoreDrag = true;
                    }
                }
            }

            // Fires whether or not a reshuffle happened, and marks the end of the whole move.
            InvokeEndRelocationEvent();

            // 체인 초기화
            state.chain = 0;

            InputLock = false;
        }
        
        /// <summary>
        /// Scans every cell for a plain, living block with no effect whose upper cell and two side
        /// neighbours share its colour. When a group is found, the centre becomes an Auto effect
        /// block. The other three slide into the centre and are destroyed after 0.3 seconds, and
        /// isCombine is set.
        /// </summary>
        private IEnumerator CombineBlocks4()
        {
            //////// local methods
            System.Func<int, int, Block.Colors, bool> IsValid = (_col, _row, _color) =>
            {
                if (!BlockUtil.CheckRange(_col, _row))
                {
                    return false;
                }

                Block b = container.GetBlock(_col, _row);

                if (b != null && b.IsDie == false && (b.Color).Contain(_color) && b.Type == Block.Types.block && b.Effect == Block.Effects.None)
                {
                    return true;
                }

                return false;
            };
            
            ////////
            for (int col = 0; col < BlockConfig.Column; col++)
            {
                for (int row = 0; row < BlockConfig.Row; row++)
                {
                    // The first check passes Colors.all to accept a block of any colour. The group
                    // test then uses that block's own colour.
                    Block.Colors color = Block.Colors.all;
                    bool b0Valid = IsValid(col, row, color);

                    if (!b0Valid)
                    {
                        continue;
                    }

                    color = container.GetBlock(col, row).Color;

                    // Side neighbours shift by column parity. For example, column 2 gives add 1,
                    // so the sides are (1,row-1) and (3,row-1); column 3 gives add 0, so the sides
                    // are (2,row) and (4,row).
                    int add = (col + 1) % 2;
                    bool is4Combine =
                        IsValid(col, row, color) &&
                        IsValid(col, row - 1, color) &&
                        IsValid(col - 1, row - add, color) &&
                        IsValid(col + 1, row - add, color);

                    if (is4Combine)
                    {
                        Block b0 = container.GetBlock(col, row);
                        // The centre is converted first, so later cells in the scan see it has an
                        // effect and skip it.
                        BlockUtil.ConvertEffect(b0, Block.Effects.Auto, true);

                        Block b1 = container.GetBlock(col, row - 1);
                        b1.SetPos(col, row, 0.3f);

                        Block b2 = container.GetBlock(col - 1, row - add);
                        b2.SetPos(col, row, 0.3f);

                        Block b3 = container.GetBlock(col + 1, row - add);
                        b3.SetPos(col, row, 0.3f);

                        view.FxLayer.AddAutoBlockHighlight(col, row);
                        view.FxLayer.AddAutoBlockHighlight(col, row - 1);
                        view.FxLayer.AddAutoBlockHighlight(col - 1, row - add);
                        view.FxLayer.AddAutoBlockHighlight(col + 1, row - add);

                        // Scored as Auto with 3 blocks at the centre. Auto isn't Special, so it
                        // uses the chain and advances it.
                        AddScore(MatchingTypes.Auto, b0, 3);

                        matchLogic.ExplodeObstacle(b0);
                        matchLogic.ExplodeObstacle(b1);
                        matchLogic.ExplodeObstacle(b2);
                        matchLogic.ExplodeObstacle(b3);

                        // Lets the three blocks finish sliding before they are forced to explode.
                        // The scan then continues with the next cell.
                        yield return new WaitForSeconds(0.3f);

                        matchLogic.ExplodeBlockForce(b1);
                        matchLogic.ExplodeBlockForce(b2);
                        matchLogic.ExplodeBlockForce(b3);

                        isCombine = true;
                    }
                }
            }
        }
        
        /// <summary>
        /// Explodes the obstacles next to the dragged blocks, then dims and locks every dragged
        /// cell. It walks the cells from last to first: cells marked for conversion become effect
        /// blocks and stay on the board, and all others explode.
        /// </summary>
        private IEnumerator NormalMatching(DraggedCellData data)
        {
            // Works on a copy, so removing converted blocks leaves data.list intact for
            // GenericMatching's score.
            List<Block> list = data.list.ToList();

            // 일반 매칭
            List<BlockProxy> near = BlockUtil.FindNearBlockList(list);
            // proxy 넘기기로 코드 변경됨
            near.ForEach(x => matchLogic.ExplodeNearBlock(x.Column, x.Row));
            
            // 검사 준비또는 연출
            if (data.draggedCells == null)
            {
                // Without cell data, only the neighbouring obstacles are hit.
                yield break;
            }

            foreach (var cell in data.draggedCells)
            {
                cell.block.llock = true;
                cell.block.Alpha = 0.5f;
            }

            Block prevBlock = null;
            int i = 0;
            bool hasSpecial = false;
            foreach(var cell in data.draggedCells.Reverse())
            {
                hasSpecial = false;
                cell.block.llock = false;

                // A rainbow conversion needs no direction.
                if (cell.toConvert == Block.Effects.Rainbow)
                {
                    Block b = cell.block;
                    b.Alpha = 1;
                    logic.Attack(b.Column, b.Row, 0);
                    list.Remove(b);
                    hasSpecial = true;
                    BlockUtil.ConvertEffect(b, Block.Effects.Rainbow, true);
                    view.FxLayer.AddCustomEffect(b, "blockA");
                }
                else if (cell.toConvert != Block.Effects.None)
                {
                    Block b = cell.block;
                    b.Alpha = 1;
                    logic.Attack(b.Column, b.Row, 0);
                    list.Remove(b);
                    hasSpecial = true;
                    // The direction comes from the previously processed cell, which is the next
                    // cell along the drag. dx is the column step, and dy is 1 or -1 from the row
                    // step adjusted by the previous cell's column parity.
                    int dx = b.EffectX = b.Column - prevBlock.Column;
                    int dy = b.EffectY = (b.Row - prevBlock.Row - (prevBlock.Column % 2)) >= 0 ? 1 : -1;
                    BlockUtil.ConvertEffect(b, cell.toConvert, dx, dy, true);
                    view.FxLayer.AddCustomEffect(b, "blockA");
                }
                else
                {
                    matchLogic.ExplodeBlock(cell.block);
                }

                // The sound name is built from i+1 with two digits, starting at block_pop_01 and
                // capped at 15. i rises only after each conversion.
                OOO.PlaySound(string.Format("block_pop_{0:D2}", Mathf.Min(i + 1, 15)));
                prevBlock = cell.block;
                // Only conversions pause for 0.2 seconds. A run of plain explosions plays in a
                // single frame.
                if (hasSpecial)
                {
                    yield return new WaitForSeconds(0.2f);
                    i++;
                }
            }
        }

        /// <summary>
        /// Returns the running coroutine so callers can yield on it until the bonus finishes.
        /// </summary>
        public Coroutine LastBonus()
        {
            return StartCoroutine(DoLastBonus());
        }

        public void Relocation()
        {
            relocationLogic.RunRelocation();
        }

        /// <summary>
        /// CombineBlocks4 sets this, and the loops that call it clear it before each pass.
        /// </summary>
        bool isCombine;

        /// <summary>
        /// Reasons a stage can fail. StageNormalBrain reads failReason and offers a continue for
        /// every reason except NoDrag.
        /// </summary>
        public enum FailReasons
        {
            Score,
            Mouse,
            Bomb,
            Jelly,
            Collect,
            Time,
            NoDrag,
        }

        public FailReasons failReason;
    }
}
