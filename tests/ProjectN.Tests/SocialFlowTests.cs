using System.Linq;
using Xunit;

namespace ProjectN.Tests
{
    /// <summary>
    /// Shop, mailbox, friends, requests, invites and coupons played through the Player against the server stand-in.
    /// </summary>
    [Collection("Play")]
    public class SocialFlowTests
    {
        public SocialFlowTests(ServerFixture server)
        {
            // A restarted server holds no accounts, so friends logged in by earlier tests do not
            // show here.
            server.Restart();
        }

        static string Login(string account = null)
        {
            return PlayTests.LogIn(account);
        }

        /// <summary>The list row ("itemPrefabN") whose Name label a person reads in the window's part of the screen.</summary>
        static string Row(string screen, string window, string name)
        {
            // The part begins at the window's header. A window absent from the screen gives
            // IndexOf -1, and Substring then throws.
            var part = screen.Substring(screen.IndexOf("[" + window + "]"));
            // Skip(1) drops the header line, and TakeWhile stops at the next window's header.
            // Substring(6) strips "Name: " from each trimmed line.
            var names = part.Split('\n').Skip(1).TakeWhile(l => !l.StartsWith("[")).Where(l => l.Trim().StartsWith("Name: ")).Select(l => l.Trim().Substring(6)).ToList();
            Assert.Contains(name, names);
            // The row is the name's place among that window's Name lines: with names "A" then "B",
            // "B" gives "itemPrefab1".
            return "itemPrefab" + names.IndexOf(name);
        }

        [Fact]
        public void ShopSellsCoinsForCashAndTheStoreCancelsACashPurchase()
        {
            Login();
            string screen = PlayTests.Play("click HUDWindow OnCoin", "wait 1", "click ShopWindow OnBuyItem COIN5000/priceLbl", "click PopupWindow OnYes", "wait 3", "screen");
            Assert.Contains("CoinLabel: 11,000", screen); // 5,500 + 500 of the daily reward + 5,000 bought

            // The first OnYes closes the popup left by the coin purchase before the cash shop
            // opens.
            screen = PlayTests.Play("click PopupWindow OnYes", "click HUDWindow OnCash", "wait 1", "click ShopWindow OnBuyItem CASH10/priceLbl", "wait 3", "screen");
            Assert.Contains("content: 구입이 취소 됐어요.", screen);
        }

        [Fact]
        public void FriendsWindowSendsAHeartAndShowsItsCooltime()
        {
            Login("Jordan"); // a friend who plays
            // The second login replaces the first account's session, and the friend's earlier
            // login lets it appear in the friend list.
            string screen = Login("Morgan");
            screen = PlayTests.Play("click HUDWindow OnFriends", "wait 2", "screen");
            string row = Row(screen, "FriendsWindow", "Jordan");

            screen = PlayTests.Play("click FriendsListItem OnHelp " + row, "click PopupWindow OnYes", "wait 3", "screen");
            Assert.Contains("Jordan 님에게 하트를 보냈어요.", screen);
            // The prefix matches any countdown from 3:59:50 to 3:59:59, so the few seconds of
            // waiting after sending do not matter.
            Assert.Contains("ButtonText: 3:59:5", screen);
        }

        [Fact]
        public void AHeartRequestFromTheShopIsAnsweredInTheFriendsMailbox()
        {
            Login("Morgan"); // a friend who plays
            Login("Quinn");
            string screen = PlayTests.Play("click HUDWindow OnHeart", "wait 1", "click ShopWindow OnHeartRequest", "wait 2", "screen");
            Assert.Contains("TitleLbl: 하트 요청", screen);
            screen = PlayTests.Play("click RequestItem OnRequest " + Row(screen, "RequestWindow", "Morgan"), "click PopupWindow OnYes", "wait 3", "screen");
            Assert.Contains("Morgan 님에게 하트를 요청했어요.", screen);

            // Logging in as the asked friend shows the request in that account's mailbox.
            Login("Morgan");
            screen = PlayTests.Play("click HUDWindow OnMessage", "wait 2", "screen");
            Assert.Contains("Name: from Quinn", screen);
            screen = PlayTests.Play("click MailBoxItem OnRecived " + Row(screen, "MailboxWindow", "from Quinn"), "wait 3", "screen");
            Assert.Contains("Quinn 님의 요청에 하트를 보냈어요.", screen);
        }

        [Fact]
        public void AGiftRequestReachesTheFriendsMailboxAndOpensTheGiftWindow()
        {
            Login("Morgan"); // a friend who plays
            Login("Jordan");
            string screen = PlayTests.Play("click HUDWindow OnCoin", "wait 1", "click ShopWindow OnGiftRequest", "wait 2", "screen");
            Assert.Contains("TitleLbl: 선물 조르기", screen);
            // The request is sent and confirmed without checking its message.
            PlayTests.Play("click RequestItem OnRequest " + Row(screen, "RequestWindow", "Morgan"), "click PopupWindow OnYes", "wait 3");

            Login("Morgan");
            screen = PlayTests.Play("click HUDWindow OnMessage", "wait 1", "click MailboxWindow OnGift", "wait 1", "screen");
            Assert.Contains("Comment: 선물을 보내주세요!", screen);
            screen = PlayTests.Play("click MailBoxItem OnRecivedGift " + Row(screen, "MailboxWindow", "from Jojo"), "wait 2", "screen");
            Assert.Contains("[SendGiftWindow]", screen);
            Assert.Contains("ToUserLbl: Jordan 님에게", screen);
        }

        [Fact]
        public void InvitingAFriendWhoDoesNotPlayCountsAndPaysTheFirstMilestone()
        {
            string screen = Login("Avery");
            screen = PlayTests.Play("click HUDWindow OnInvite", "wait 2", "screen");
            // The target count of friends to invite rises from 1 to 3 once one is invited, and the
            // first milestone's reward shows as 1000.
            Assert.Contains("SliderText: 현재 1명중 0명을 초대하셨어요.", screen);

            screen = PlayTests.Play("click InviteFriendItem OnInvite " + Row(screen, "InviteFriendsWindow", "Casey"), "click PopupWindow OnYes", "wait 3", "screen");
            Assert.Contains("SliderText: 현재 3명중 1명을 초대하셨어요.", screen);
            Assert.Contains("rewardCount: x 1000", screen);
        }

        /// <summary>The debug window clears stages 1 to 40, so the player stands before the first gate.</summary>
        static string ClearTheFirstEpisode()
        {
            // Each OnClear10 clears ten stages, so four presses reach stage 40. The final back
            // closes the debug window before the screen is printed.
            return PlayTests.Play("click HUDWindow OnHack", "wait 1", "click HackWindow OnClear10", "wait 1", "click HackWindow OnClear10", "wait 1",
                "click HackWindow OnClear10", "wait 1", "click HackWindow OnClear10", "wait 3", "back", "wait 1", "screen");
        }

        [Fact]
        public void TheEpisodeGateOpensAtOnceForCashAndTheEpisodeCompletePopupsFollow()
        {
            Login("Avery");
            string screen = ClearTheFirstEpisode();
            Assert.Contains("40* (here), [gate 1 open], 41 locked", screen);

            // Paying for an immediate unlock asks for two confirmations, one for the cost and one
            // after it.
            screen = PlayTests.Play("tap LockBtnPrefab(Clone)", "wait 2", "click UnlockWindow OnImmediate", "click PopupWindow OnYes", "wait 3", "click PopupWindow OnYes", "wait 2", "screen");
            Assert.Contains("[UnlockSuccessPopup]", screen);

            screen = PlayTests.Play("click UnlockSuccessPopup OnNextButtonClicked", "wait 2", "screen");
            Assert.Contains("title: 에피소드1 완료", screen);
            screen = PlayTests.Play("click EpisodeCompletePopup OnGetHeartButtonClicked", "wait 2", "screen");
            Assert.Contains("[EpisodePridePopup]", screen);
        }

        [Fact]
        public void TheThirdFriendsKeyAcceptedInTheMailboxOpensTheEpisodeGateWithTheSamePopups()
        {
            var friends = new[] { "Jordan", "Quinn", "Morgan" }; // friends who play
            foreach (var friend in friends)
                Login(friend);
            Login("Avery");
            ClearTheFirstEpisode();
            string screen = PlayTests.Play("tap LockBtnPrefab(Clone)", "wait 2", "click UnlockWindow OnHelp", "wait 2", "screen");
            foreach (var friend in friends)
                screen = PlayTests.Play("click RequestItem OnRequest " + Row(screen, "RequestWindow", friend), "click PopupWindow OnYes", "wait 3", "screen");
            foreach (var friend in friends)
            {
                Login(friend);
                screen = PlayTests.Play("click HUDWindow OnMessage", "wait 2", "screen");
                // Each friend accepts the request, so the acting account receives one key per
                // friend.
                PlayTests.Play("click MailBoxItem OnRecived " + Row(screen, "MailboxWindow", "from Avery"), "wait 3");
            }

            Login("Avery");
            screen = PlayTests.Play("click HUDWindow OnMessage", "wait 2", "screen");
            foreach (var from in new[] { "from Jojo", "from Quinn", "from Morgan" })
                screen = PlayTests.Play("click MailBoxItem OnRecived " + Row(screen, "MailboxWindow", from), "wait 3", "screen");
            Assert.Contains("[UnlockSuccessPopup]", screen);
            // The success popup names every friend who sent a key.
            Assert.All(friends, friend => Assert.Contains("username: " + friend, screen));

            screen = PlayTests.Play("click UnlockSuccessPopup OnNextButtonClicked", "wait 2", "click EpisodeCompletePopup OnGetHeartButtonClicked", "wait 2", "screen");
            Assert.Contains("[EpisodePridePopup]", screen);
            screen = PlayTests.Play("click EpisodePridePopup OnCloseButtonClicked", "wait 2", "screen");
            // After the popups close, stage 40 is cleared, the gate is open and stage 41 is where
            // the player stands.
            Assert.Contains("40*, [gate 1 open], 41 (here)", screen);
        }

        [Fact]
        public void ACouponPaysOnceAndAnExpiredOneIsRefused()
        {
            Login();
            string screen = PlayTests.Play("click HUDWindow OnOption", "wait 1", "click OptionWindow OnCoupon", "wait 1", "type CouponInput oldcoin", "click CouponWindow OnSubmit", "wait 3", "screen");
            // The expired coupon is refused with a popup and pays nothing.
            Assert.Contains("content: This coupon has expired.", screen);

            screen = PlayTests.Play("click PopupWindow OnYes", "type CouponInput welcome", "click CouponWindow OnSubmit", "wait 3", "screen");
            Assert.Contains("[RewardWindow]", screen);
            // A guest starts with 10 cash, so 20 means the coupon paid 10.
            Assert.Contains("CashLbl: 20", screen);
        }
    }
}
