/*
 * Drives the stage editor scene end to end by feeding scripted input commands to PlayTests.Play,
 * then checks the StageMakerViewModel and, after a test play, the StageController singleton. Each
 * test calls Start first, which clears saved prefs, routes level loads through Player.Scenes and
 * loads the editor scene. Background covers the board with cells, since blocks need one under
 * them. Layout turns tiles and warps into one string, so a whole board can be compared in a single
 * assert.
 */
using System;
using System.IO;
using System.Linq;
using ProjectN.Game;
using ProjectN.Game.StageMaker;
using UnityEngine;
using Xunit;

namespace ProjectN.Tests
{
    /// <summary>
    /// The stage editor scene as the Player builds it, used through the palette, the board and the editor form.
    /// </summary>
    [Collection("Play")]
    public class StageMakerTests
    {
        public StageMakerTests(ServerFixture server)
        {
            // xUnit builds a new instance for each test, so the server restarts before every test.
            server.Restart();
        }

        static StageMakerViewModel Start()
        {
            Engine.Reset();
            // A fresh temp file per run keeps one test's saved settings from reaching the next.
            Engine.PrefsPath = Path.Combine(Path.GetTempPath(), "projectn-test-" + Guid.NewGuid().ToString("N") + ".json");
            PlayerPrefs.DeleteAll();
            // Set before LoadLevel, so that this load and later ones are built through
            // Player.Scenes.
            Engine.LoadLevelHandler = (name) => Player.Scenes.Build(name);
            Application.LoadLevel("StageMaker");
            // The scene needs a few frames to create its view model; FindObjectOfType gives null
            // if none exists yet.
            Player.Frames.Run(0.2f);
            return UnityEngine.Object.FindObjectOfType<StageMakerViewModel>();
        }

        /// <summary>A 7x7 board of background cells, with tool "back" from the palette.</summary>
        static void Background()
        {
            PlayTests.Play("tap 3.back");
            // Each "R" becomes the row number, so row 2 drags "0 2 1 2 … 6 2" across all seven
            // columns; the seven rows make 49 background cells.
            for (int row = 0; row < 7; row++)
                PlayTests.Play("drag 0 R 1 R 2 R 3 R 4 R 5 R 6 R".Replace("R", row.ToString()));
        }

        static string Layout(StageMakerViewModel model)
        {
            // Tiles come before warps, each written as action@col,row, for example "back@2,2
            // a@2,2".
            return string.Join(" ", model.tileList.Concat(model.warpList).Select(t => t.action + "@" + t.col + "," + t.row));
        }

        [Fact]
        public void PaletteToolPlacesTilesOnTouchedCellsByTheirOrder()
        {
            var model = Start();

            // This touch comes before any background is laid.
            PlayTests.Play("tap 1.a", "touch 3 3");
            Assert.Null(model.GetTile(3, 3)); // a block needs a cell under it

            Background();
            string screen = PlayTests.Play("tap 2.jelly1", "drag 0 0 1 0", "tap 1.a", "touch 3 3", "touch 0 0", "screen");

            Assert.Contains("curCursorLbl: a", screen);
            // There are 49 background cells, jelly1 on 0,0 and 1,0, and a on 3,3 and 0,0, which
            // makes 53.
            Assert.Equal(49 + 4, model.tileList.Count);
            Assert.Equal(Actions.a, model.GetTile(3, 3).action);
            // The a touched after the jelly drag is what GetTile gives for 0,0, while 1,0 keeps
            // jelly1.
            Assert.Equal(Actions.a, model.GetTile(0, 0).action);
            Assert.Equal(Actions.jelly1, model.GetTile(1, 0).action);
        }

        [Fact]
        public void WarpPairAndTutorialStepSurviveTheJsonRoundTrip()
        {
            var model = Start();
            string path = Path.Combine(Path.GetTempPath(), "projectn-stage-" + Guid.NewGuid().ToString("N") + ".json");
            Background();
            // The warp tool touches two cells, which makes the pair asserted below; the tutorial
            // drag crosses three cells.
            PlayTests.Play("tap 1.a", "touch 3 3", "tap 3.warp", "touch 0 6", "touch 6 0",
                "click StageMakerForm OnSet ModeType=Jelly", "click StageMakerForm OnAddTutorial",
                "tap 1.tutorial", "drag 1 1 2 1 3 1");
            string before = Layout(model);
            Assert.Equal(2, model.warpList.Count);

            // OnNew empties the board, so the later equality can only come from the loaded file.
            PlayTests.Play("click StageMakerForm OnSaveJson " + path, "click StageMakerForm OnNew");
            Assert.Empty(model.tileList);
            Assert.Empty(model.tutorialList);

            PlayTests.Play("click StageMakerForm OnLoadJson " + path, "click StageMakerForm OnSelectTutorial 0");
            // The file is removed before the asserts, so a failing assert still leaves no file
            // behind.
            File.Delete(path);

            Assert.Equal(before, Layout(model));
            Assert.Equal(ModeTypes.Jelly, model.data.ModeType);
            Assert.Equal(new[] { "1,1", "2,1", "3,1" }, model.data.tutorials[0].dragList.Select(d => d.col + "," + d.row));
            Assert.Equal(3, model.tutorialList.Count);
        }

        [Fact]
        public void TestPlayRunsTheEditedStageAndComesBackToTheEditor()
        {
            var model = Start();
            Background();
            // EndVolume 7 is expected back as the controller's EndRemainVolume; four seconds let
            // the test play start.
            PlayTests.Play("tap 1.a", "touch 3 3", "click StageMakerForm OnSet EndVolume=7", "click StageMakerForm OnTest", "wait 4");

            var controller = MonoSingleton<StageController>.Instance;
            Assert.Equal(7, controller.State.EndRemainVolume);
            Assert.Equal(Block.Colors.a, controller.Logic.BlockContainer.GetTopBlock(3, 3).Color);
            // The editor view model is inactive while the stage plays.
            Assert.False(model.isActiveAndEnabled);

            // Back opens the pause window, and its back button returns to the editor with the
            // Leave result.
            string screen = PlayTests.Play("back", "wait 1", "click PauseWindow OnBack", "wait 2", "screen");

            Assert.DoesNotContain("[GameWindow]", screen);
            Assert.Contains("editor: tool a", screen);
            Assert.Equal(StageState.Results.Leave, controller.State.result);
        }

        [Fact]
        public void NineByNineTurnedBackToSevenKeepsOnlyTheSevenBySevenBoard()
        {
            var model = Start();
            // On the 9x9 board, cells 8,8 and 2,2 get a background and an a block, and the
            // tutorial gets a touch on 8,8. Turning 9x9 off must then drop everything on 8,8.
            PlayTests.Play("click StageMakerForm OnSet NineByNine=true", "tap 3.back", "touch 8 8", "touch 2 2", "tap 1.a", "touch 8 8", "touch 2 2",
                "click StageMakerForm OnAddTutorial", "tap 1.tutorial", "touch 8 8",
                "click StageMakerForm OnSet NineByNine=false", "click StageMakerForm OnTest", "wait 4");

            Assert.Equal("back@2,2 a@2,2", Layout(model));
            Assert.Empty(model.data.tutorials[0].dragList);
            Assert.Equal(Block.Colors.a, MonoSingleton<StageController>.Instance.Logic.BlockContainer.GetTopBlock(2, 2).Color);
        }

        [Fact]
        public void BalanceBotPlaysTheStageAndRecordsItsAverages()
        {
            var model = Start();
            // The old record is removed, so the wait below only ends on a new one.
            File.Delete(StageMakerBalance.FILENAME);
            Background();
            PlayTests.Play("click StageMakerForm OnSet EndVolume=2", "click StageMakerForm OnBalance 1");
            // The loop waits at most 60 one-second steps until the editor is back and the record
            // file exists.
            for (int i = 0; i < 60 && !(model.isActiveAndEnabled && File.Exists(StageMakerBalance.FILENAME)); i++)
                PlayTests.Play("wait 1");

            Assert.True(model.isActiveAndEnabled);
            var record = File.ReadAllText(StageMakerBalance.FILENAME);
            // The id matches the 1 passed to OnBalance.
            Assert.Contains("\"id\":\"1\"", record);
            Assert.DoesNotContain("\"score\":0.0", record); // the bot made its moves
        }
    }
}
