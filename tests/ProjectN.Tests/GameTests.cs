/*
 * Plays whole stages through the Player. Each test builds a board in the StageMaker scene by
 * scripted taps and drags, starts a test play of it, then makes moves. It checks the
 * StageController's state, the block container and DeleteBlockEvent. The tests share the "Play"
 * collection, so xUnit does not run them in parallel with each other. Each one restarts the server
 * fixture first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ProjectN.Game;
using ProjectN.Game.StageMaker;
using UnityEngine;
using Xunit;

namespace ProjectN.Tests
{
    /// <summary>
    /// Stages played on the board of the Player's scene: the editor builds the board, test play runs it.
    /// </summary>
    [Collection("Play")]
    public class GameTests
    {
        public GameTests(ServerFixture server)
        {
            server.Restart();
        }

        /// <summary>
        /// Resets the engine and points PlayerPrefs at a new temporary file, so saves from earlier
        /// tests are not read. Scene loads are routed to Player.Scenes.Build.
        /// </summary>
        static StageController StartStage(params string[] edits)
        {
            Engine.Reset();
            Engine.PrefsPath = Path.Combine(Path.GetTempPath(), "projectn-test-" + Guid.NewGuid().ToString("N") + ".json");
            PlayerPrefs.DeleteAll();
            Engine.LoadLevelHandler = (name) => Player.Scenes.Build(name);
            Application.LoadLevel("StageMaker");
            Player.Frames.Run(0.2f);

            // With the tool at 3 chosen, each row 0 to 6 is dragged across columns 0 to 6, which
            // fills the 7 by 7 board whose 49 blocks are counted later.
            PlayTests.Play("tap 3.back");
            for (int row = 0; row < 7; row++)
                PlayTests.Play("drag 0 R 1 R 2 R 3 R 4 R 5 R 6 R".Replace("R", row.ToString()));
            // The caller's edits then set stage values and place given blocks before OnTest starts
            // play.
            PlayTests.Play(edits);
            PlayTests.Play("click StageMakerForm OnTest", "wait 4");
            return MonoSingleton<StageController>.Instance;
        }

        [Fact]
        public void ClearWithMovesLeftSpendsThemAsLineBlastsInTheLastBonus()
        {
            // ScoreA=1 lets the first move clear the stage with 9 of the 10 moves left, and three
            // a blocks are placed in column 0 for that move.
            var controller = StartStage("click StageMakerForm OnSet ScoreA=1", "click StageMakerForm OnSet EndVolume=10",
                "tap 1.a", "touch 0 0", "touch 0 1", "touch 0 2");

            PlayTests.Play("drag 0 0 0 1 0 2", "wait 12");

            var state = controller.State;
            Assert.Equal(StageState.Results.Clear, state.result);
            // Each of the 9 moves left became one last-bonus blast, none remain unspent, and no
            // effect block is left on the board.
            Assert.Equal(9, state.NumLastBonus);
            Assert.Equal(0, state.EndRemainVolume - state.NumLastBonus);
            Assert.Empty(controller.Logic.BlockContainer.Where(b => b.Effect != Block.Effects.None));
        }

        [Fact]
        public void RainbowMixedWithALineBlockFiresALineFromEveryBlockOfItsColour()
        {
            // A very high ScoreA keeps the stage running through the mix. A rainbow and an a1 line
            // block are put side by side.
            var controller = StartStage("click StageMakerForm OnSet ScoreA=1000000",
                "tap 9.rainbow", "touch 3 3", "tap 7.a1", "touch 3 4");
            var deleted = new HashSet<Block>();
            controller.Logic.DeleteBlockEvent += b => deleted.Add(b);
            var sameColour = controller.Logic.BlockContainer.Where(b => b.Color == Block.Colors.a && b.Effect == Block.Effects.None);

            // Dragging the rainbow onto the line block mixes them, and the wait lets the blasts
            // finish.
            PlayTests.Play("drag 3 3 3 4", "wait 6");

            Assert.Subset(deleted, new HashSet<Block>(sameColour));
            // more than the rainbow, the line block and its own line could take: the converted blocks fired lines too
            Assert.True(deleted.Count > sameColour.Count + 8, deleted.Count + " deleted of " + sameColour.Count);
        }

        [Fact]
        public void AMixablePairInTheLastColumnIsAMoveAndTheIdleHint()
        {
            // five colours, so no plain chain is long enough to be hinted before a pair
            var controller = StartStage("click StageMakerForm OnSet NumBlock=5", "tap 7.a1", "touch 6 2", "tap 8.b1", "touch 6 3");
            var pair = controller.Logic.BlockContainer.Where(b => b.Effect == Block.Effects.Line);

            PlayTests.Play("wait 2");

            // The hint finder returns exactly the line pair, and the idle hint animates both
            // blocks.
            Assert.Equal(pair, BlockUtil.FindDraggableBlockList(controller.Logic.BlockLogic));
            Assert.All(pair, b => Assert.True(Holoville.HOTween.HOTween.IsTweening(b)));
        }

        [Fact]
        public void DraggingBackOffAMixPairLetsTheChainGoOn()
        {
            // Line blocks at (3,3) and (3,4) form a mix pair. Plain a blocks at (3,2) and (3,1)
            // can continue a chain from (3,3).
            var controller = StartStage("tap 7.a1", "touch 3 3", "tap 8.b1", "touch 3 4", "tap 1.a", "touch 3 2", "touch 3 1");
            var plain = new HashSet<Block> { controller.Logic.BlockContainer.GetBlock(3, 2), controller.Logic.BlockContainer.GetBlock(3, 1) };
            var deleted = new HashSet<Block>();
            controller.Logic.DeleteBlockEvent += b => deleted.Add(b);

            // The drag steps onto the pair's second block and back off it before going on to the
            // plain blocks.
            PlayTests.Play("drag 3 3 3 4 3 3 3 2 3 1", "wait 3");

            Assert.Subset(deleted, plain);
        }

        [Fact]
        public void PreStageBoostOfExtraMovesIsGivenOnce()
        {
            var controller = StartStage();
            // The menu's back leaves the test play, so stage 1 can then be begun directly with the
            // BOOST1 pre-stage boost.
            PlayTests.Play("click GameWindow OnMenu", "wait 1", "click PauseWindow OnBack", "wait 2");
            controller.SetVisible(true);
            var data = StageDataProvider.Get(1);

            controller.BeginGame<StageMakerBrain>(data, 1, new List<Consts.ITEM_TYPE> { Consts.ITEM_TYPE.BOOST1 },
                new List<int> { 1, 1, 1 }, false, false, null);
            Player.Frames.Run(1f);

            // BOOST1 adds 3 moves to the stage's EndVolume, and the board is refilled to 49
            // blocks.
            Assert.Equal(data.EndVolume + 3, controller.State.EndRemainVolume);
            Assert.Equal(49, controller.View.BlockParent.GetComponentsInChildren<Block>().Length);
        }
    }
}
