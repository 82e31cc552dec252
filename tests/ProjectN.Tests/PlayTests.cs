using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

namespace ProjectN.Tests
{
    /// <summary>
    /// The game server stand-in in its own process (as a user starts it), for the tests that play.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        Process server;

        public ServerFixture()
        {
            Restart();
        }

        /// <summary>A new server holds no accounts, so each test plays on its own.</summary>
        public void Restart()
        {
            if (server != null)
                Dispose();
            server = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "GameServer.dll") + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            });
            server.StandardOutput.ReadLine(); // "GameServer listening on ..."
        }

        public void Dispose()
        {
            // A server that could not take the port (one already runs there) has ended by itself.
            if (!server.HasExited)
            {
                server.StandardInput.WriteLine("quit");
                if (!server.WaitForExit(5000))
                    server.Kill();
            }
        }
    }

    [CollectionDefinition("Play")]
    public class PlayCollection : ICollectionFixture<ServerFixture>
    {
    }

    /// <summary>
    /// Plays through the Player stand-in: the scene as the Player builds it, the commands a person types.
    /// </summary>
    [Collection("Play")]
    public class PlayTests
    {
        public PlayTests(ServerFixture server)
        {
            server.Restart();
        }

        public static void Start(string account = null)
        {
            Engine.Reset();
            // A new Player process starts with empty statics: the network queues and the login state.
            foreach (var queue in new[] { "ActionQueue", "RequestQueue", "ReservedActionQueue" })
                ((System.Collections.IList)typeof(ProjectN.Client.Network.NetworkBehaviour).GetField(queue, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            typeof(ProjectN.Helper.LoginHelper).GetField("state", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, ProjectN.Helper.LoginHelper.State.IDLE);
            Engine.PrefsPath = Path.Combine(Path.GetTempPath(), "projectn-test-" + Guid.NewGuid().ToString("N") + ".json");
            PlayerPrefs.DeleteAll();
            Social.AccountSocialBridge.AccountName = account;
            Engine.LoadLevelHandler = (name) => Player.Scenes.Build(name);
            Application.LoadLevel("Game");
            Player.Frames.Run(0.2f);
        }

        /// <summary>Logs in (a guest when no account is named) and answers what follows a first login: terms, daily reward, notice, review prompt.</summary>
        public static string LogIn(string account = null)
        {
            Start(account);
            string screen = Play(account == null ? "click TitleWindow OnGuest" : "click TitleWindow OnFacebook", "wait 5", "screen");
            for (int i = 0; i < 8; i++)
            {
                if (screen.Contains("[PolicyAgreementWindow]"))
                    screen = Play("click PolicyAgreementWindow OnPolicyAgreeButtonClicked", "click PolicyAgreementWindow OnPrivacyAgreeButtonClicked", "wait 3", "screen");
                else if (screen.Contains("[DailyRewardWindow]") || screen.Contains("[RewardWindow]") || screen.Contains("[EventWindow]") || screen.Contains("[ReviewPopup]"))
                    screen = Play("back", "wait 1", "screen");
                else
                    break;
            }
            return screen;
        }

        public static string Play(params string[] lines)
        {
            foreach (var line in lines)
            {
                Player.Commands.Run(line);
                Player.Frames.Run(0.1f);
            }
            return Player.ScreenPrinter.Print();
        }

        [Fact]
        public void GuestLogsInAndReachesTheWorldMapWithTheServersState()
        {
            Start();
            string screen = Play("click TitleWindow OnGuest", "wait 5", "screen");

            Assert.Contains("[WorldmapWindow]", screen);
            Assert.Contains("[HUDWindow]", screen);
            Assert.Contains("CoinLabel: 5,500", screen);
            Assert.Contains("CashLbl: 10", screen);
            Assert.Contains("map: 1 (here), 2 locked", screen);
        }
    }
}
