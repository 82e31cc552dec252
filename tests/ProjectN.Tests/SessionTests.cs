using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Galnovik.Util;
using ProjectN.Client.Network;
using ProjectN.GameAction;
using ProjectN.Helper;
using ProjectN.Packet;
using UnityEngine;
using Xunit;

namespace ProjectN.Tests
{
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
            Assert.Contains("서버 연결이 원활하지 않아요.", screen);
        }

        [Fact]
        public void TokenAndQueuedActionsSurviveARestart()
        {
            string defaultPrefs = Engine.PrefsPath;
            string prefs = Path.Combine(Path.GetTempPath(), "session-" + Guid.NewGuid() + ".json");
            try
            {
                Engine.Reset();
                Engine.PrefsPath = prefs;
                SessionManager.Session.UserState = TestData.NewSession().UserState;
                NetworkBehaviour.Instance.SetLoginInfo("token-1");

                ActionHelper.RunAction(new GameSkip(7, 2));

                // The process ends before any sync, and the next one reads the save back.
                Engine.PrefsPath = null;
                Engine.PrefsPath = prefs;

                Assert.Equal("token-1", SessionManager.Instance.RestoreToken());
                ActionWrapper saved = SessionManager.Instance.RestoreActions().Last();
                Assert.Equal("GameSkip", saved.ActionName);
                Assert.Equal(new[] { 7, 2 }, saved.Args.Select(Convert.ToInt32));
            }
            finally
            {
                Engine.PrefsPath = defaultPrefs;
                File.Delete(prefs);
            }
        }

        [Fact]
        public void ZlibDecoderInflatesRawDeflateAndZlibReplies()
        {
            byte[] reply = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("{\"SyncResult\":0,\"Results\":[]}", 20)));

            Assert.Equal(reply, ZlibDecoder.Inflate(Compress(reply, s => new DeflateStream(s, CompressionLevel.Optimal))).ToArray());
            Assert.Equal(reply, ZlibDecoder.Inflate(Compress(reply, s => new ZLibStream(s, CompressionLevel.Optimal))).ToArray());
        }

        static byte[] Compress(byte[] data, Func<Stream, Stream> compressor)
        {
            var output = new MemoryStream();
            using (Stream stream = compressor(output))
                stream.Write(data, 0, data.Length);
            return output.ToArray();
        }
    }
}
