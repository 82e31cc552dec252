/*
 * Runs WindowManager and a few window components inside the test engine. Each test calls
 * Engine.Reset and then steps time with Engine.Run, so opening and closing animations and
 * coroutines get to move forward. The popup tests check that the answer reaches its callback, that
 * the popup is gone afterwards, and, through ShieldsUp, how many shield windows stay active.
 * Initialized runs the manager's Initialize coroutine before the body-window tests. The last tests
 * build a friend row and worldmap objects directly: a local HttpListener holds one picture request
 * open, and scrolling picks which gate buttons and backgrounds load.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ProjectN.Game;
using ProjectN.Session;
using ProjectN.State;
using ProjectN.Window;
using ProjectN.Window.Component;
using UnityEngine;
using Xunit;

namespace ProjectN.Tests
{
    [Collection("Engine")]
    public class WindowTests
    {
        [Fact]
        public void PopupAnswersYesThroughItsCallbackAndCloses()
        {
            Engine.Reset();
            WindowManager manager = WindowManager.Instance;

            // The nullable value tells "not answered" apart from "no".
            bool? answer = null;
            manager.OpenYesNoPopup("정말 나가실 건가요?", (yes) => answer = yes);
            Engine.Run(0.5f);

            PopupWindow popup = manager.Get<PopupWindow>();
            Assert.NotNull(popup);
            Assert.Equal("정말 나가실 건가요?", popup.content.text);

            popup.OnYes();
            Engine.Run(0.5f);

            Assert.True(answer);
            Assert.Null(manager.Get<PopupWindow>());
        }

        [Fact]
        public void BackKeyAnswersNoOnTheTopPopup()
        {
            Engine.Reset();
            WindowManager manager = WindowManager.Instance;

            bool? answer = null;
            manager.OpenYesNoPopup("?", (yes) => answer = yes);
            Engine.Run(0.5f);

            // Escape counts as No on the top popup.
            Input.PressKey(KeyCode.Escape);
            Engine.Run(0.5f);

            Assert.False(answer);
            Assert.Null(manager.Get<PopupWindow>());
        }

        static int ShieldsUp()
        {
            // Only active objects count, so a shield that is hidden but still exists does not
            // count.
            return Engine.Objects.Count(o => o.activeInHierarchy && o.GetComponent<ShieldWindow>() != null);
        }

        [Fact]
        public void APopupOpenedTwiceLeavesNoShieldUpOnceItCloses()
        {
            Engine.Reset();
            WindowManager manager = WindowManager.Instance;
            manager.OpenYesPopup("first");
            // The second popup opens before the first has finished its half-second opening.
            manager.OpenYesPopup("second");
            Engine.Run(1f);

            manager.Get<PopupWindow>().OnYes();
            Engine.Run(1f);

            Assert.Null(manager.Get<PopupWindow>());
            Assert.Equal(0, ShieldsUp());
        }

        [Fact]
        public void APopupOpenedAgainWhileItSlidesOutStaysOpenBehindOneShield()
        {
            Engine.Reset();
            WindowManager manager = WindowManager.Instance;
            manager.OpenYesPopup("first");
            Engine.Run(1f);
            manager.Get<PopupWindow>().OnYes();
            // After 0.1 seconds the popup is still sliding out when it is opened again.
            Engine.Run(0.1f);

            manager.OpenImmediate<PopupWindow>(PopupWindow.PopupTypes.Yes, "second", "확인", null);
            Engine.Run(1f);

            PopupWindow popup = manager.Get<PopupWindow>();
            Assert.NotNull(popup);
            Assert.True(popup.gameObject.activeInHierarchy);
            Assert.Equal(1, ShieldsUp());
        }

        static WindowManager Initialized()
        {
            Engine.Reset();
            WindowManager manager = WindowManager.Instance;
            // Initialize is a coroutine, so it runs on the manager, and 0.2 seconds give it time
            // to finish.
            manager.StartCoroutine(manager.Initialize());
            Engine.Run(0.2f);
            return manager;
        }

        [Fact]
        public void OpeningTheShownBodyWindowAgainKeepsItShown()
        {
            WindowManager manager = Initialized();
            manager.OpenImmediate<StageMakerWindow>();
            Engine.Run(0.1f);

            manager.OpenImmediate<StageMakerWindow>();
            Engine.Run(0.1f);

            Assert.NotNull(manager.Get<StageMakerWindow>());
        }

        [Fact]
        public void AQueuedCloseOfAReplacedBodyWindowLeavesTheShownOneCurrent()
        {
            // As the editor does when a test play ends: the game window's close is queued, the palette opens at once.
            WindowManager manager = Initialized();
            manager.OpenImmediate<GameWindow>();
            Engine.Run(0.1f);
            manager.Close<GameWindow>();
            manager.OpenImmediate<StageMakerWindow>();
            Engine.Run(0.1f);

            // Opening the game window again replaces the palette, so Get must no longer find it.
            manager.OpenImmediate<GameWindow>();
            Engine.Run(0.1f);

            Assert.Null(manager.Get<StageMakerWindow>());
        }

        [Fact]
        public void ARecycledPrideRowDropsTheEarlierFriendsPictureArrivingLate()
        {
            Engine.Reset();
            SessionManager.Session.UserState = UserState.Create();
            // Listening on port 0 makes the system pick a free port, which is then released for
            // HttpListener to take.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            string file = Path.GetTempFileName();
            try
            {
                // This request is left unanswered for now, so picture a's download hangs.
                var request = listener.GetContextAsync();
                var row = new GameObject("row").AddComponent<PrideFriendItem>();
                row.ProfileTexture = new GameObject("picture").AddComponent<UITexture>();
                row.Setup(new ClientFriendState("a") { Name = "A", ImageUrl = "http://localhost:" + port + "/a.png" });
                // The row is reused for friend b, whose picture is a local temp file that loads
                // within the next frames.
                row.Setup(new ClientFriendState("b") { Name = "B", ImageUrl = new Uri(file).AbsoluteUri });
                Engine.Run(0.1f);
                Texture picture = row.ProfileTexture.mainTexture;
                Assert.NotNull(picture);

                // Closing the response lets a's late reply arrive; the loop gives it real time and
                // engine frames to land.
                request.Result.Response.Close();
                for (int i = 0; i < 20; i++)
                {
                    Thread.Sleep(25);
                    Engine.Run(0.02f);
                }

                // The row must still show b's texture.
                Assert.Same(picture, row.ProfileTexture.mainTexture);
            }
            finally
            {
                listener.Close();
                File.Delete(file);
            }
        }

        [Fact]
        public void AGateButtonBackFromAnOpenedGateShowsTheLockedSpriteOnAClosedGate()
        {
            Engine.Reset();
            SessionManager.Session.UserState = UserState.Create();
            // With LastUnlockIndex 1, the first map point is open and the second is locked.
            SessionManager.Session.UserState.Episode.LastUnlockIndex = 1;
            var layer = OOO.Create<WorldmapObjectLayer>("Windows/WorldmapObjectLayer");
            layer.WorldmapData = new WorldmapData();
            layer.WorldmapData.MapPoints.Add(new WorldmapData.MapPoint(1, 0, new WorldmapData.Pos2D(320, 100), WorldmapData.MapPoint.Type.Lock));
            // The points sit at y 100 and y 2000, so each of the two windows below covers only one
            // of them.
            layer.WorldmapData.MapPoints.Add(new WorldmapData.MapPoint(2, 1, new WorldmapData.Pos2D(320, 2000), WorldmapData.MapPoint.Type.Lock));
            layer.Init();

            // The opened gate scrolls out of view and its button serves the closed one.
            layer.DynamicLoad(0, 1000);
            layer.DynamicLoad(1500, 2500);

            // The gate is the one StageIDStore that is neither the lock prefab nor a stage button.
            var gate = layer.GetComponentsInChildren<StageIDStore>().Single(p => p != layer.LockBtnPrefab && p.GetComponent<StageButton>() == null);
            Assert.Equal(1, gate.IDData);
            // The reused button now has the lock prefab's normal sprite.
            Assert.Equal(layer.LockBtnPrefab.GetComponent<OUIButton>().normalSprite, gate.GetComponent<OUIButton>().normalSprite);
        }

        [Fact]
        public void BackgroundsWiderThanTheMapLoadWhereTheirScaledHeightsAreInView()
        {
            Engine.Reset();
            SessionManager.Session.UserState = UserState.Create();
            var scroll = OOO.Create<WorldmapScroll>("Windows/WorldmapScroll");
            scroll.objectLayer.WorldmapData = new WorldmapData();
            // 1024 x 2048 images on the 640-wide texture: each is 1280 high on the map.
            scroll.Init(Enumerable.Range(1, 3).Select(i => new WorldmapData.BackgroundImage { fileName = "worldmap_bg0" + i, width = 1024, height = 2048 }).ToList());
            Engine.Run(0.1f);

            // A shift of 1500 leaves background 1 out of view and brings background 3 into it.
            scroll.GetComponent<UIScrollView>().MoveRelative(new Vector3(0, -1500, 0));
            Engine.Run(0.1f);

            // A background counts as loaded once its UITexture has a mainTexture.
            Func<int, bool> loaded = i => scroll.GridRoot.transform.Find("BGTexture0" + i).GetComponent<UITexture>().mainTexture != null;
            Assert.False(loaded(1));
            Assert.True(loaded(3));
        }
    }
}
