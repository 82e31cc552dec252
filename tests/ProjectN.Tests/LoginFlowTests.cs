/*
 * Plays the game's start, logins and world map through PlayTests scripts of clicks, backs and
 * waits. It checks the screen text each script returns, where an open window shows as its name in
 * brackets. Each test restarts the shared server first. PlayTests.Start can take an account name
 * for the social logins. RestartWithTheSamePrefs starts a new Player process that keeps the saved
 * prefs, so a test can check what a restart keeps.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace ProjectN.Tests
{
    /// <summary>
    /// The start, the logins and the world map, played through the Player as a person types.
    /// </summary>
    [Collection("Play")]
    public class LoginFlowTests
    {
        public LoginFlowTests(ServerFixture server)
        {
            server.Restart();
        }

        /// <summary>
        /// After both agreements the daily reward window and then the notice open, so two backs
        /// close them before the map is used.
        /// </summary>
        static readonly string[] AgreeToTheTerms = { "click PolicyAgreementWindow OnPolicyAgreeButtonClicked", "click PolicyAgreementWindow OnPrivacyAgreeButtonClicked", "wait 6", "back", "back", "wait 1" };

        static string NewGuest()
        {
            return PlayTests.LogIn();
        }

        [Fact]
        public void BackOnTheTitleAsksToQuit()
        {
            PlayTests.Start();

            Assert.Contains("[QuitWindow]", PlayTests.Play("back", "wait 1"));
            Assert.DoesNotContain("[QuitWindow]", PlayTests.Play("click QuitWindow OnNo", "wait 1"));
        }

        [Fact]
        public void SocialLoginOverAGuestGameFoundAnotherSaveAndOverwritesIt()
        {
            // Morgan first logs in with Facebook to create a social save, then starts again as a
            // guest, so the later social login finds that other save.
            PlayTests.Start("Morgan");
            PlayTests.Play("click TitleWindow OnFacebook", "wait 5");
            PlayTests.Start("Morgan");
            PlayTests.Play("click TitleWindow OnGuest", "wait 5");
            PlayTests.Play(AgreeToTheTerms);

            string asked = PlayTests.Play("click HUDWindow OnOption", "wait 1", "click OptionWindow OnFacebook", "wait 5");
            Assert.Contains("[AskOverwriteWindow]", asked);
            Assert.Contains("Level 1 game found!", asked);

            // After overwriting, the option screen no longer asks and shows the member number of
            // the social account.
            string screen = PlayTests.Play("click AskOverwriteWindow OnOverwrite", "wait 5", "back", "wait 1", "click HUDWindow OnOption", "wait 1");
            Assert.DoesNotContain("[AskOverwriteWindow]", screen);
            Assert.Contains("Member number: 100004", screen);
        }

        [Fact]
        public void AGuestWhoDidNothingYetIsAskedToKeepOrOverwriteAtTheNextSocialLogin()
        {
            PlayTests.Start("Avery");
            PlayTests.Play("click TitleWindow OnFacebook", "wait 5");
            PlayTests.Start();
            PlayTests.Play("click TitleWindow OnGuest", "wait 5");
            // The guest's prefs are reloaded by a new process, and the social account name is set
            // back to Avery, whose save already exists.
            RestartWithTheSamePrefs();
            Social.AccountSocialBridge.AccountName = "Avery";

            Assert.Contains("[AskOverwriteWindow]", PlayTests.Play("click TitleWindow OnFacebook", "wait 5"));
        }

        [Fact]
        public void TheReviewPromptPaysItsCashOnceAndIsNotOfferedAgain()
        {
            PlayTests.Start();
            PlayTests.Play("click TitleWindow OnGuest", "wait 5");
            // The review popup appears once the terms are accepted and the windows after them
            // closed.
            Assert.Contains("[ReviewPopup]", PlayTests.Play(AgreeToTheTerms.Concat(new[] { "back", "wait 1" }).ToArray()));

            string screen = PlayTests.Play("click ReviewPopup OnReviewButtonClick", "wait 2");
            Assert.Contains("CashLbl: 20", screen); // 10 + Consts.WriteReviewRewardDiamond
            Assert.Contains("content: 감사의 마음으로 [BAFF00]10다이아[-]를 드려요!", screen);

            PlayTests.Play("click PopupWindow OnYes", "wait 1");
            // A restart on the same prefs shows the cash was kept and the popup is not offered
            // again.
            RestartWithTheSamePrefs();
            screen = PlayTests.Play("click TitleWindow OnGuest", "wait 5", "back", "wait 1");
            Assert.Contains("CashLbl: 20", screen);
            Assert.DoesNotContain("[ReviewPopup]", screen);
        }

        [Fact]
        public void AfterTheTermsTheDailyRewardIsPaidAndTheNoticeShown()
        {
            PlayTests.Start();
            Assert.Contains("[PolicyAgreementWindow]", PlayTests.Play("click TitleWindow OnGuest", "wait 5"));

            string screen = PlayTests.Play("click PolicyAgreementWindow OnPolicyAgreeButtonClicked", "click PolicyAgreementWindow OnPrivacyAgreeButtonClicked", "wait 6");
            Assert.Contains("[DailyRewardWindow]", screen);
            // 500 coins on top of the starting 5500 give the 6,000 shown.
            Assert.Contains("You got 500 Coins!", screen);
            Assert.Contains("CoinLabel: 6,000", screen);
            Assert.Contains("[EventWindow]", PlayTests.Play("back", "back", "wait 2")); // the server's notice follows
        }

        [Fact]
        public void TheWorldMapShowsAFriendWhoIsFurther()
        {
            PlayTests.LogIn("Quinn");
            // Quinn skips stage 1, and the wait lets that progress reach the server.
            PlayTests.Play("click HUDWindow OnHack", "wait 2", "click HackWindow OnClear1", "wait 12"); // the skip reaches the server with the next sync

            // Avery's login then shows Quinn on the map as a friend further on.
            Assert.Contains("friend Quinn at ", PlayTests.LogIn("Avery"));
        }

        [Fact]
        public void UnregisterDeletesTheAccountAndReloadsTheGame()
        {
            NewGuest();
            // Unregistering asks for confirmation, and the PopupWindow OnYes that follows below is
            // the one that deletes the account.
            PlayTests.Play("click HUDWindow OnOption", "wait 1", "click OptionWindow OnUnregister", "wait 1", "click PopupWindow OnYes", "wait 2");

            string screen = PlayTests.Play("click PopupWindow OnYes", "wait 3");
            Assert.Contains("[TitleWindow]", screen);
            Assert.DoesNotContain("[WorldmapWindow]", screen);
        }

        [Fact]
        public void HackWindowSkipsAStage()
        {
            NewGuest();

            string screen = PlayTests.Play("click HUDWindow OnHack", "wait 2", "click HackWindow OnClear1", "wait 3");
            // After skipping stage 1 it is marked cleared, stage 2 is current and stage 3 stays
            // locked.
            Assert.Contains("map: 1*, 2 (here), 3 locked", screen);
        }

        [Fact]
        public void AfterSkippingStagesTheMapScrollsToTheCurrentStage()
        {
            NewGuest();

            string screen = PlayTests.Play("click HUDWindow OnHack", "wait 2", "click HackWindow OnClear10", "wait 3");
            Assert.Contains("11 (here)", screen);
        }

        /// <summary>A new Player process on the same --prefs file.</summary>
        static void RestartWithTheSamePrefs()
        {
            string saved = Engine.PrefsPath;

            // A copy under a new path makes PlayerPrefs read the file again, as a new Player process does.
            Engine.Reset();
            // The true argument lets File.Copy overwrite a copy left by an earlier restart on the
            // same path.
            Engine.PrefsPath = saved + ".restart.json";
            File.Copy(saved, Engine.PrefsPath, true);
            Engine.LoadLevelHandler = (name) => Player.Scenes.Build(name);
            Application.LoadLevel("Game");
            Player.Frames.Run(0.2f);
        }

        [Fact]
        public void ARestartWithTheSamePrefsKeepsTheGame()
        {
            NewGuest();
            RestartWithTheSamePrefs();

            // A restarted guest skips the terms and the daily reward, and still holds the 6,000
            // coins from its first login.
            string screen = PlayTests.Play("click TitleWindow OnGuest", "wait 5");
            Assert.DoesNotContain("[PolicyAgreementWindow]", screen);
            Assert.DoesNotContain("[DailyRewardWindow]", screen);
            Assert.Contains("CoinLabel: 6,000", screen);
        }
    }
}
