using System.Collections.Generic;
using System.Linq;
using ProjectN.Game;
using Xunit;
using static ProjectN.Tests.PlayTests;

namespace ProjectN.Tests
{
    /// <summary>
    /// A stage played from the world map through the Player: stage info, the board, pause, tutorial, result.
    /// </summary>
    [Collection("Play")]
    public class StageFlowTests
    {
        public StageFlowTests(ServerFixture server)
        {
            server.Restart();
        }

        static StageController Stage
        {
            get { return MonoSingleton<StageController>.Instance; }
        }

        /// <summary>The longest chain of plain blocks of one colour on the board, as a drag command.</summary>
        static string LongestChain()
        {
            var con = Stage.Logic.BlockContainer;
            var best = new List<int[]>();
            for (int col = 0; col < BlockConfig.Column; col++)
            {
                for (int row = 0; row < BlockConfig.Row; row++)
                {
                    var path = new List<int[]> { new[] { col, row } };
                    Grow(con, path, ref best);
                }
            }
            return "drag " + string.Join(" ", best.Select(c => c[0] + " " + c[1]));
        }

        static void Grow(BlockContainer con, List<int[]> path, ref List<int[]> best)
        {
            var last = path[path.Count - 1];
            var first = con.GetBlock(path[0][0], path[0][1]);
            if (first == null || first.Type != Block.Types.block || first.Effect != Block.Effects.None)
                return;
            if (path.Count > best.Count)
                best = path.ToList();
            if (best.Count >= 6)
                return;
            for (int col = last[0] - 1; col <= last[0] + 1; col++)
            {
                for (int row = last[1] - 1; row <= last[1] + 1; row++)
                {
                    var b = con.GetBlock(col, row);
                    if (!BlockUtil.CheckRange(col, row) || !BlockUtil.IsNear(last[0], last[1], col, row) || b == null
                        || b.Type != Block.Types.block || b.Effect != Block.Effects.None || b.Color != first.Color
                        || path.Any(c => c[0] == col && c[1] == row))
                        continue;
                    path.Add(new[] { col, row });
                    Grow(con, path, ref best);
                    path.RemoveAt(path.Count - 1);
                }
            }
        }

        /// <summary>A chain of three plain blocks of one colour, its first on a cell that fits first and the others on
        /// cells that fit rest, as a drag command; null when the board has none.</summary>
        static string Three(System.Func<int, int, bool> first, System.Func<int, int, bool> rest)
        {
            var con = Stage.Logic.BlockContainer;
            var plain = (from col in Enumerable.Range(0, BlockConfig.Column)
                         from row in Enumerable.Range(0, BlockConfig.Row)
                         let block = con.GetBlock(col, row)
                         where block != null && block.Type == Block.Types.block && block.Effect == Block.Effects.None
                         select new { col, row, block.Color }).ToList();
            return (from a in plain
                         where first(a.col, a.row)
                         from b in plain
                         where b.Color == a.Color && rest(b.col, b.row) && BlockUtil.IsNear(a.col, a.row, b.col, b.row)
                         from c in plain
                         where c.Color == a.Color && c != a && rest(c.col, c.row) && BlockUtil.IsNear(b.col, b.row, c.col, c.row)
                         select string.Format("drag {0} {1} {2} {3} {4} {5}", a.col, a.row, b.col, b.row, c.col, c.row)).FirstOrDefault();
        }

        static bool Any(int col, int row)
        {
            return true;
        }

        static bool OnJelly(int col, int row)
        {
            var under = Stage.Logic.BlockContainer.GetTopObstacle2(col, row);
            return under != null && under.Type == Block.Types.jelly;
        }

        static bool OffJelly(int col, int row)
        {
            return !OnJelly(col, row);
        }

        /// <summary>Off the columns that hold a mouse, where a chain would let it fall back.</summary>
        static bool OffMice(int col, int row)
        {
            return Enumerable.Range(0, BlockConfig.Row).Select(r => Stage.Logic.BlockContainer.GetBlock(col, r)).All(b => b == null || b.Type != Block.Types.mouse);
        }

        /// <summary>The printed board's cells in one row.</summary>
        static string[] Row(string screen, int row)
        {
            return screen.Split('\n').First(l => l.StartsWith("  " + row + " | ")).Substring(6).Split(new[] { ' ', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>A guest skips the tutorial stage with the debug window and opens stage 2 from the map.</summary>
        static string OpenStage2()
        {
            Start();
            return Play("click TitleWindow OnGuest", "wait 5", "click HUDWindow OnHack", "click HackWindow OnClear1", "wait 2",
                "back", "tap 2", "wait 2", "screen");
        }

        [Fact]
        public void StageInfoShowsTheGoalModeHelpAndOffersTheBoostShopWhenNoBoostIsOwned()
        {
            string screen = OpenStage2();
            Assert.Contains("StageName: Stage 2", screen);
            Assert.Contains("infoIcon <goal_score>", screen);

            screen = Play("click StageInfoWindow OnInfo", "wait 1");
            Assert.Contains("[GameInfoWindow]", screen);

            screen = Play("back", "click StageInfoWindow OnSelectBoost BoostUI0", "wait 1");
            Assert.Contains("[BoostShopWindow]", screen);
            Assert.Contains("BoostComment: 이동 횟수가 3회 늘어나요.", screen);
        }

        [Fact]
        public void AChainOfOneColourCostsAMoveAndScores()
        {
            OpenStage2();
            Play("click StageInfoWindow OnStart", "wait 5");
            Assert.Equal(20, Stage.State.EndRemainVolume);

            string screen = Play(LongestChain(), "wait 3");

            Assert.Equal(19, Stage.State.EndRemainVolume);
            Assert.True(Stage.State.score > 0);
            Assert.Contains("endValue (l): 19", screen);
        }

        [Fact]
        public void ADragOntoAnotherColourStopsTheChainThere()
        {
            OpenStage2();
            Play("click StageInfoWindow OnStart", "wait 5");
            var con = Stage.Logic.BlockContainer;
            // Two neighbours of one colour and a third neighbour of another: the chain keeps only the two, no match.
            string drag = null;
            for (int col = 0; col < BlockConfig.Column && drag == null; col++)
                for (int row = 0; row + 2 < BlockConfig.Row && drag == null; row++)
                {
                    Block a = con.GetBlock(col, row), b = con.GetBlock(col, row + 1), c = con.GetBlock(col, row + 2);
                    if (a.Color == b.Color && c.Color != a.Color && a.Effect == Block.Effects.None && b.Effect == Block.Effects.None)
                        drag = string.Format("drag {0} {1} {0} {2} {0} {3}", col, row, row + 1, row + 2);
                }
            Assert.NotNull(drag);

            Play(drag, "wait 3");

            Assert.Equal(20, Stage.State.EndRemainVolume);
            Assert.Equal(0, Stage.State.score);
        }

        [Fact]
        public void TheSpoonTakesTheTouchedBlockAwayAndIsUsedUp()
        {
            Start();
            Play("click TitleWindow OnGuest", "wait 5", "click HUDWindow OnHack", "click HackWindow OnClear1", "wait 2",
                "click HackWindow OnClear1", "wait 2", "back", "tap 3", "wait 2", "click StageInfoWindow OnStart", "wait 5");
            var touched = Stage.Logic.BlockContainer.GetBlock(3, 3);

            string screen = Play("click InboostUI OnBoostSelect inGameBoostUI0", "wait 1");
            Assert.Contains("BoostContent: 블럭 1개를 없애요.", screen);
            screen = Play("touch 3 3", "wait 3");

            Assert.NotSame(touched, Stage.Logic.BlockContainer.GetBlock(3, 3));
            Assert.Contains("countLbl: +", screen);
        }

        [Fact]
        public void PauseResumesAndARestartBeforeAnyMoveReturnsToTheStageInfo()
        {
            OpenStage2();
            Play("click StageInfoWindow OnStart", "wait 5");

            string screen = Play("click GameWindow OnMenu", "wait 1");
            Assert.Contains("[PauseWindow]", screen);
            Assert.True(Stage.State.isPause);

            Play("click PauseWindow OnResume", "wait 1");
            Assert.False(Stage.State.isPause);

            screen = Play("click GameWindow OnMenu", "wait 1", "click PauseWindow OnRestart", "wait 4");
            Assert.DoesNotContain("[GameWindow]", screen);
            Assert.Contains("StageName: Stage 2", screen);
        }

        [Fact]
        public void CancellingTheLeaveAskedAfterAMoveClosesThePauseAndPlaysOn()
        {
            // The refills after a move may reach the goal score and clear the stage; then it is played again.
            for (int i = 0; i < 5 && (i == 0 || Stage.State.isEnd); i++)
            {
                OpenStage2();
                Play("click StageInfoWindow OnStart", "wait 5");
                Play(LongestChain(), "wait 3");
            }
            Play("click GameWindow OnMenu", "wait 1", "click PauseWindow OnBack", "wait 1");

            string screen = Play("click PopupWindow OnNo", "wait 1");

            Assert.DoesNotContain("[PauseWindow]", screen);
            Assert.False(Stage.State.isPause);
        }

        [Fact]
        public void TheTutorialLeadsTheFirstChainAndTheClearGoesOnToTheNextStage()
        {
            Start();
            string screen = Play("click TitleWindow OnGuest", "wait 5", "tap 1", "wait 1", "click StageInfoWindow OnStart", "wait 7");
            Assert.Contains("[TutorialWindow]", screen);

            Play("click TutorialWindow OnTouch", "wait 2");
            // The drag step lets only its own cells be dragged.
            Assert.True(Stage.Logic.CanDrag(3, 2));
            Assert.False(Stage.Logic.CanDrag(0, 0));
            screen = Play("drag 3 2 3 3 3 4", "wait 3");
            // Then the arrow at the moves left, which a touch ends.
            Assert.Contains("content: Your moves left are shown here.", screen);
            Play("click TutorialWindow OnTouch", "wait 2");
            for (int i = 0; i < 12 && Stage.State.IsPlaying; i++)
                Play(LongestChain(), "wait 3");
            screen = Play("wait 10");
            Assert.Contains("[ResultWindow]", screen);
            Assert.Contains("Title: 스테이지 1 성공!", screen);

            screen = Play("click ResultWindow OnNextButtonClicked", "wait 5");
            Assert.Contains("StageName: Stage 2", screen);
            Assert.Contains("map: 1*", screen);
        }

        [Fact]
        public void EachModeShowsItsGoalEachObstacleIsOnItsBoardAndAChainBesideThemHitsThem()
        {
            // A mode's goal shows in the stage info; an obstacle on the board of its first stage (each start costs one
            // of the guest's five hearts).
            var goals = new Dictionary<int, string> { { 2, "goal_score" }, { 3, "goal_time" }, { 5, "goal_jelly" }, { 10, "goal_mouse" }, { 12, "goal_collect" } };
            var obstacles = new Dictionary<int, string> { { 7, " cream " }, { 8, " choco " }, { 9, " bomb " }, { 11, " ribbon " } };
            Start();
            Play("click TitleWindow OnGuest", "wait 5");
            string screen = null;
            for (int number = 2; number <= 14; number++)
            {
                // The debug window clears the newest stage, so stage `number` becomes the newest on the map.
                Play("click HUDWindow OnHack", "click HackWindow OnClear1", "wait 1", "back");
                screen = Play("tap " + number, "wait 1");
                if (goals.ContainsKey(number))
                    Assert.Contains("infoIcon <" + goals[number] + ">", screen);
                if (!obstacles.ContainsKey(number) && number < 14)
                {
                    Play("back", "wait 1");
                    continue;
                }
                screen = Play("click StageInfoWindow OnStart", "wait 2", "click GameGoalWindow OnTouch", "wait 1");
                if (number == 14)
                    break;
                Assert.Contains(obstacles[number], screen);
                Play("click GameWindow OnMenu", "click PauseWindow OnBack", "wait 2");
            }

            // Stage 14 in Jelly mode: notplace in the top corners, a rock amid the board, jelly under the bottom row.
            Assert.Contains("CountLbl: 7", screen);
            Assert.Equal(new[] { ".", "rock", "." }, new[] { Row(screen, 6)[0], Row(screen, 3)[3], Row(screen, 6)[6] });
            // A chain beside the rock breaks it (when the board has none there, another chain changes the board first).
            System.Func<int, int, bool> besideRock = (col, row) => BlockUtil.IsNear(col, row, 3, 3);
            for (int i = 0; i < 5 && Three(besideRock, OffJelly) == null; i++)
                Play(Three(OffJelly, OffJelly) ?? Draggable(), "wait 3");
            screen = Play(Three(besideRock, OffJelly), "wait 3");
            Assert.NotEqual("rock", Row(screen, 3)[3]);
            Assert.Contains("CountLbl: 7", screen);

            // A chain over jelly takes its hp off the goal (when the board has none there, a chain off jelly changes it first).
            for (int i = 0; i < 5 && Three(OnJelly, Any) == null; i++)
                Play(Three(OffJelly, OffJelly) ?? Draggable(), "wait 3");
            screen = Play(Three(OnJelly, Any), "wait 3");
            Assert.DoesNotContain("CountLbl: 7", screen);
        }

        /// <summary>A guest clears the stages before this one with the debug window, then starts it from the map.</summary>
        static string StartNewestStage(int number)
        {
            Start();
            Play("click TitleWindow OnGuest", "wait 5", "click HUDWindow OnHack");
            for (int i = 1; i < number; i++)
                Play("click HackWindow OnClear1", "wait 1");
            return Play("back", "tap " + number, "wait 1", "click StageInfoWindow OnStart", "wait 3", "click GameGoalWindow OnTouch", "wait 1");
        }

        /// <summary>Chains of three where the rule allows one (else anywhere, else the game's own draggable move)
        /// until the stage stops playing.</summary>
        static void PlayOut(System.Func<int, int, bool> where)
        {
            for (int i = 0; i < 200 && Stage.State.IsPlaying; i++)
                Play(StageLogic.InputLock ? "wait 0.2" : Three(where, where) ?? Three(Any, Any) ?? Draggable(), "wait 0.2");
        }

        /// <summary>The game's own draggable move as a drag command: a mixable pair, or the start of a flood-filled chain
        /// (its third block touches the second or else the first).</summary>
        static string Draggable()
        {
            var blocks = BlockUtil.FindDraggableBlockList(Stage.Logic.BlockLogic);
            if (blocks == null)
                return "wait 0.2";
            if (blocks.Count > 2)
                blocks = BlockUtil.IsNear(blocks[1].Column, blocks[1].Row, blocks[2].Column, blocks[2].Row)
                    ? blocks.GetRange(0, 3) : new List<Block> { blocks[1], blocks[0], blocks[2] };
            return "drag " + string.Join(" ", blocks.Select(b => b.Column + " " + b.Row));
        }

        [Fact]
        public void MiceThatGetThroughTheLastCellCountAndClearAMouseStage()
        {
            // Stage 10 is Mouse mode: chains of plain blocks never take a mouse, so only mice that get through count.
            string screen = StartNewestStage(10);
            Assert.Contains("CountLbl: 3", screen);
            PlayOut(OffMice);
            screen = Play("wait 10");
            Assert.Contains("Title: 스테이지 10 성공!", screen);
        }

        [Fact]
        public void OutOfMovesAContinueForCashAddsFiveMovesOnceThenTheFailWindowOffersARetry()
        {
            // Stage 5 is Jelly mode: chains of three off the jelly spend its 20 moves without reaching the goal.
            StartNewestStage(5);
            PlayOut(OffJelly);
            string screen = Play("wait 1");
            Assert.Contains("[GameAskContinueWindow]", screen);
            Assert.Contains("PriceLbl: 5", screen);
            Assert.Equal(10, SessionManager.Session.UserState.Cash);

            screen = Play("click GameAskContinueWindow OnContinueByGem", "wait 1", "click PopupWindow OnYes", "wait 2", "click PopupWindow OnYes", "wait 1");
            Assert.Equal(5, Stage.State.EndRemainVolume);
            Assert.Equal(5, SessionManager.Session.UserState.Cash);

            // The one continue is used: the next fail goes straight to the fail bar and the fail window.
            PlayOut(OffJelly);
            screen = Play("wait 6");
            Assert.Contains("[ResultFailWindow]", screen);
            Assert.Contains("Header: 스테이지 5 실패!", screen);

            screen = Play("click ResultFailWindow OnRetry", "wait 5");
            Assert.Contains("StageName: Stage 5", screen);
        }
    }
}
