/*
 * Tests the client's session layer without the Play server: the saved token and action queue,
 * syncs of queued actions, the chosen language and the reply decoder. The sync tests put an
 * HttpListener on the client's server address in place of the game server, and each follows one
 * order. StartSession logs a session in, Push queues a server action, RunUntil runs frames until
 * the client's sync request arrives, and Reply answers it. A last RunUntil then waits for the
 * action's result callback. The asserts check what the client did with that reply.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Galnovik.Util;
using ProjectN.Client.Network;
using ProjectN.GameAction;
using ProjectN.Helper;
using ProjectN.Packet;
using ProjectN.Packet.Response;
using ProjectN.State;
using ProjectN.Window;
using UnityEngine;
using Xunit;

namespace ProjectN.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, so these do not clash over the client's
    /// static state.
    /// </summary>
    [Collection("Engine")]
    public class SessionTests
    {
        [Fact]
        public void WithTheServerDownTheLoginShowsTheNetworkPopup()
        {
            // The server stand-in runs only for the "Play" collection, so nothing answers here.
            PlayTests.Start();
            string screen = PlayTests.Play("click TitleWindow OnGuest", "wait 3", "screen");

            Assert.Contains("[TitleWindow]", screen);
            // The title window stays up, and the popup text shows the failed connection was
            // reported rather than dropped.
            Assert.Contains("서버 연결이 원활하지 않아요.", screen);
        }

        [Fact]
        public void TokenAndQueuedActionsSurviveARestart()
        {
            // The default path is put back in the finally block, so later tests do not read or
            // write this test's save file.
            string defaultPrefs = Engine.PrefsPath;
            string prefs = Path.Combine(Path.GetTempPath(), "session-" + Guid.NewGuid() + ".json");
            try
            {
                Engine.Reset();
                Engine.PrefsPath = prefs;
                SessionManager.Session.UserState = TestData.NewSession().UserState;
                NetworkBehaviour.Instance.SetLoginInfo("token-1");

                // The queued skip of stage 7 with argument 2 should be saved as its action name
                // and arguments (7, 2).
                ActionHelper.RunAction(new GameSkip(7, 2));

                // The process ends before any sync, and the next one reads the save back.
                Engine.PrefsPath = null;
                Engine.PrefsPath = prefs;

                Assert.Equal("token-1", SessionManager.Instance.RestoreToken());
                ActionWrapper saved = SessionManager.Instance.RestoreActions().Last();
                Assert.Equal("GameSkip", saved.ActionName);
                // Convert.ToInt32 compares the saved arguments as ints, whatever numeric type they
                // are read back as.
                Assert.Equal(new[] { 7, 2 }, saved.Args.Select(Convert.ToInt32));
            }
            finally
            {
                Engine.PrefsPath = defaultPrefs;
                // File.Delete does not throw when the file was never written.
                File.Delete(prefs);
            }
        }

        [Fact]
        public void ASyncReplyWithoutAContentLengthIsRead()
        {
            var results = new List<BaseAction.ERROR_CODE>();
            using (HttpListener server = StartSession())
            {
                Push(new DailyReward(), results);
                Task<HttpListenerContext> sync = server.GetContextAsync();
                // The listener's task completes once the client has sent its sync request for the
                // pushed action.
                RunUntil(() => sync.IsCompleted);
                // A chunked response carries no Content-Length header, so Reply skips
                // ContentLength64 and the client must read to the end of the stream.
                sync.Result.Response.SendChunked = true;
                Reply(sync.Result, 1);
                RunUntil(() => results.Count > 0);
            }

            Assert.Equal(new[] { BaseAction.ERROR_CODE.SUCCESS }, results);
        }

        [Fact]
        public void AServerActionPushedDuringASyncLetsThatSyncFinish()
        {
            var results = new List<BaseAction.ERROR_CODE>();
            using (HttpListener server = StartSession())
            {
                Push(new DailyReward(), results);
                Task<HttpListenerContext> sync = server.GetContextAsync();
                RunUntil(() => sync.IsCompleted);
                // This second server action arrives while the first sync awaits its reply. Its own
                // result list is never checked, and one frame lets the client take it before the
                // reply.
                Push(new FriendRank(1, new List<string>()), new List<BaseAction.ERROR_CODE>());
                Player.Frames.Run(0.1f);
                Reply(sync.Result, 1);
                RunUntil(() => results.Count > 0);
            }

            Assert.Equal(new[] { BaseAction.ERROR_CODE.SUCCESS }, results);
        }

        [Fact]
        public void AnActionTakenDuringASyncStaysInTheState()
        {
            TakeDuringASync(new GameSkip(1, 1));

            Assert.True(SessionManager.Session.UserState.Episode.IsClearedStage(1));
        }

        [Fact]
        public void AnActionTakenDuringASyncStaysSavedForTheNextStart()
        {
            TakeDuringASync(new GameSkip(1, 1));

            Assert.Equal("GameSkip", SessionManager.Instance.RestoreActions().Last().ActionName);
        }

        /// <summary>Takes the action while the sync of a server action is in flight, then that sync ends without it.</summary>
        static void TakeDuringASync(BaseAction action)
        {
            var results = new List<BaseAction.ERROR_CODE>();
            using (HttpListener server = StartSession())
            {
                Push(new DailyReward(), results);
                Task<HttpListenerContext> sync = server.GetContextAsync();
                RunUntil(() => sync.IsCompleted);
                // A JSON round trip gives a separate copy of the state before the action, so the
                // reply carries a server state that lacks it.
                UserState serverState = LanneRo.Convert.JsonConverter.ToObject<UserState>(LanneRo.Convert.JsonConverter.ToJSON(SessionManager.Session.UserState));
                ActionHelper.RunAction(action);
                Reply(sync.Result, 1, serverState);
                RunUntil(() => results.Count > 0);
            }
        }

        /// <summary>A logged-in session whose syncs reach this listener on the game server's address.</summary>
        static HttpListener StartSession()
        {
            PlayTests.Start();
            SessionManager.Session.UserState = TestData.NewSession().UserState;
            NetworkBehaviour.Instance.SetLoginInfo("token-1");
            var server = new HttpListener();
            // HttpListener takes only prefixes ending in '/', so this relies on the server URL
            // having one.
            server.Prefixes.Add(OUtil.ServerUrl);
            server.Start();
            return server;
        }

        static void Push(BaseAction action, List<BaseAction.ERROR_CODE> results)
        {
            ActionHelper.InitSessionContext(action);
            NetworkBehaviour.Instance.PushAction(action, (code, done) => results.Add(code));
        }

        /// <summary>Runs frames until done (at most ten seconds).</summary>
        static void RunUntil(Func<bool> done)
        {
            // 100 frames of 0.1 seconds make the ten seconds. On timeout it returns quietly and
            // the asserts that follow fail instead.
            for (int i = 0; i < 100 && !done(); i++)
                Player.Frames.Run(0.1f);
        }

        /// <summary>Answers a sync: the action with this id ran on the server.</summary>
        static void Reply(HttpListenerContext sync, int actionId, UserState state = null)
        {
            // Without a given state the reply echoes the client's current state, so the sync
            // changes nothing.
            var reply = new SyncResponse { Results = new List<ActionExecuteResult> { new ActionExecuteResult { ActionId = actionId, RunResult = BaseAction.ERROR_CODE.SUCCESS } }, UserState = state ?? SessionManager.Session.UserState };
            byte[] bytes = Encoding.UTF8.GetBytes(LanneRo.Convert.JsonConverter.ToJSON(reply));
            if (!sync.Response.SendChunked)
                sync.Response.ContentLength64 = bytes.Length;
            sync.Response.OutputStream.Write(bytes, 0, bytes.Length);
            sync.Response.Close();
        }

        [Fact]
        public void TheLanguageChosenInTheOptionsIsTheOneTheTextsUse()
        {
            PlayTests.Start();
            try
            {
                // The window is built by hand and its Korean button is pressed, and the popup that
                // follows is confirmed.
                new GameObject("LocaleWindow").AddComponent<LocaleWindow>().OnKr();
                PlayTests.Play("wait 1", "click PopupWindow OnYes", "wait 1");

                // A Korean key comes back unchanged once Korean is the language.
                Assert.Equal("현재 버전: {0}", Galnovik.L10n._("현재 버전: {0}"));
            }
            finally
            {
                // The language the other tests see: the stand-in device is Korean, which gets English.
                Galnovik.L10n.language = SystemLanguage.English;
            }
        }

        [Fact]
        public void ZlibDecoderInflatesRawDeflateAndZlibReplies()
        {
            // Twenty copies of one reply make enough repetition for the compressed form to differ
            // plainly from the input.
            byte[] reply = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("{\"SyncResult\":0,\"Results\":[]}", 20)));

            // DeflateStream writes raw deflate with no header and ZLibStream wraps it in a zlib
            // header and checksum, so the decoder must accept both.
            Assert.Equal(reply, ZlibDecoder.Inflate(Compress(reply, s => new DeflateStream(s, CompressionLevel.Optimal))).ToArray());
            Assert.Equal(reply, ZlibDecoder.Inflate(Compress(reply, s => new ZLibStream(s, CompressionLevel.Optimal))).ToArray());
        }

        static byte[] Compress(byte[] data, Func<Stream, Stream> compressor)
        {
            var output = new MemoryStream();
            // Disposing the compressor flushes its final block into the MemoryStream, and ToArray
            // still works after the stream is closed.
            using (Stream stream = compressor(output))
                stream.Write(data, 0, data.Length);
            return output.ToArray();
        }
    }
}
