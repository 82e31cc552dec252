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
            var con = Stage.Logic.Con;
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
            Assert.Contains("endValue: 19", screen);
        }

        [Fact]
        public void ADragOntoAnotherColourStopsTheChainThere()
        {
            OpenStage2();
            Play("click StageInfoWindow OnStart", "wait 5");
            var con = Stage.Logic.Con;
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
            var touched = Stage.Logic.Con.GetBlock(3, 3);

            string screen = Play("click InboostUI OnBoostSelect inGameBoostUI0", "wait 1");
            Assert.Contains("BoostContent: 블럭 1개를 없애요.", screen);
            screen = Play("touch 3 3", "wait 3");

            Assert.NotSame(touched, Stage.Logic.Con.GetBlock(3, 3));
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
        public void TheTutorialLeadsTheFirstChainAndTheClearGoesOnToTheNextStage()
        {
            Start();
            string screen = Play("click TitleWindow OnGuest", "wait 5", "tap 1", "wait 1", "click StageInfoWindow OnStart", "wait 7");
            Assert.Contains("[TutorialWindow]", screen);

            Play("click TutorialWindow OnTouch", "wait 2");
            // The drag step lets only its own cells be dragged.
            Assert.True(Stage.Logic.CanDrag(3, 2));
            Assert.False(Stage.Logic.CanDrag(0, 0));
            Play("drag 3 2 3 3 3 4", "wait 3");
            for (int i = 0; i < 12 && Stage.State.IsPlaying; i++)
                Play(LongestChain(), "wait 3");
            screen = Play("wait 10");
            Assert.Contains("[ResultWindow]", screen);
            Assert.Contains("Title: 스테이지 1 성공!", screen);

            screen = Play("click ResultWindow OnNextButtonClicked", "wait 5");
            Assert.Contains("StageName: Stage 2", screen);
            Assert.Contains("map: 1*", screen);
        }
    }
}
