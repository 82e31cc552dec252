/*
 * Tests for the game actions. Each one builds a session with TestData.NewSession and runs actions
 * through Run. It then reads the returned ERROR_CODE and checks session.UserState to see what
 * changed and what stayed. The numbers assume a new session holds 5 hearts, 5500 coins and 10
 * cash. Many tests run several actions on one session, so later checks depend on the state the
 * earlier calls left. A RecordingBroker given to NewSession keeps the requests sent to other
 * users. The unlock test feeds those requests back into the receiving user's inbox.
 */
using System.Collections.Generic;
using LanneRo.Convert;
using ProjectN.GameAction;
using ProjectN.Helper;
using ProjectN.SessionContext;
using ProjectN.State;
using ProjectN.State.SubState.Data;
using Xunit;

using ERROR_CODE = ProjectN.GameAction.BaseAction.ERROR_CODE;

namespace ProjectN.Tests
{
    public class ActionTests
    {
        /// <summary>
        /// Actions work on whatever session SessionContext holds, so it is set before Run, and each
        /// call uses the session passed in.
        /// </summary>
        static ERROR_CODE Run(BaseAction action, BaseSessionContext session)
        {
            action.SessionContext = session;
            return action.Run();
        }

        // GameStart

        [Fact]
        public void GameStartConsumesAHeart()
        {
            var session = TestData.NewSession();

            // Starting stage 4 with no boosts takes one of the five starting hearts and records 4
            // as the last stage seen.
            Assert.Equal(ERROR_CODE.SUCCESS, Run(new GameStart(4, new List<int>()), session));
            Assert.Equal(4, session.UserState.Heart);
            Assert.Equal(4, session.UserState.Episode.LastSeenStage);
        }

        [Fact]
        public void GameStartStartsTheHeartRefillAtTheActionTime()
        {
            var session = TestData.NewSession();
            // ActionTime is moved 1000 back so the check can show the refill clock follows the
            // session's action time and not some other clock.
            session.ActionTime -= 1000;

            Run(new GameStart(0, new List<int>()), session);

            Assert.Equal(session.ActionTime, session.UserState.HeartModifiedTime);
        }

        [Fact]
        public void HeartsSpentFromAboveTheCapRefillFromThatActionAndFullHeartsWaitForNothing()
        {
            int now = TestData.NewSession().ActionTime;
            // A state holding 7 hearts, more than the 5 a new session starts with, last changed
            // 4000 time units before now.
            var state = JsonConverter.ToObject<UserState>("{\"Heart\":7,\"HeartModifiedTime\":" + (now - 4000) + "}");

            // Spending 3 leaves 4, and the refill clock restarts at now instead of counting from
            // the old time, so the next heart is a full 1800 away.
            Assert.True(state.ConsumeItem(Consts.ITEM_TYPE.HEART, 3, now));
            Assert.Equal(4, state.Heart);
            Assert.Equal(1800, state.CalculateNextHeartRefill(now));

            // With 4 hearts and 2000 units passed, asking for the next refill first adds the heart
            // that is due (4 to 5), and a full count then has nothing to wait for.
            state = JsonConverter.ToObject<UserState>("{\"Heart\":4,\"HeartModifiedTime\":" + (now - 2000) + "}");
            Assert.Equal(0, state.CalculateNextHeartRefill(now));
            Assert.Equal(5, state.Heart);
        }

        [Fact]
        public void GameStartRefusesWithoutAHeart()
        {
            var session = TestData.NewSession();
            // All five starting hearts are spent, leaving none for the start.
            session.UserState.ConsumeItem(Consts.ITEM_TYPE.HEART, 5, session.ActionTime);

            Assert.Equal(ERROR_CODE.WRONG_NOT_ENOUGH_HEART, Run(new GameStart(0, new List<int>()), session));
        }

        [Fact]
        public void GameStartRefusesABoostNotOwnedAndKeepsTheHeart()
        {
            var session = TestData.NewSession();

            // A boost that is not owned is refused before any heart is taken, so Heart stays 5.
            Assert.Equal(ERROR_CODE.USEBOOST_NOT_ENOUGH_GOODS, Run(new GameStart(0, new List<int> { (int)Consts.ITEM_TYPE.BOOST1 }), session));
            Assert.Equal(5, session.UserState.Heart);

            // Once one BOOST1 is owned the same start succeeds and uses it up.
            session.UserState.RewardItem(Consts.ITEM_TYPE.BOOST1, 1);
            Assert.Equal(ERROR_CODE.SUCCESS, Run(new GameStart(0, new List<int> { (int)Consts.ITEM_TYPE.BOOST1 }), session));
            Assert.Equal(0, session.UserState.Boost.GetCount(Consts.ITEM_TYPE.BOOST1));
        }

        [Fact]
        public void InGameBoostIsFreeOnceItsCooltimeIsOver()
        {
            var session = TestData.NewSession();

            // The first INBOOST1 is allowed without owning one. A second one at once, still in its
            // cooltime, is refused as not enough goods. COIN is rejected as no boost index at all.
            Assert.Equal(ERROR_CODE.SUCCESS, Run(new UseBoost((int)Consts.ITEM_TYPE.INBOOST1), session));
            Assert.Equal(ERROR_CODE.USEBOOST_NOT_ENOUGH_GOODS, Run(new UseBoost((int)Consts.ITEM_TYPE.INBOOST1), session));
            Assert.Equal(ERROR_CODE.INVALID_BOOST_INDEX, Run(new UseBoost((int)Consts.ITEM_TYPE.COIN), session));
        }

        // GameFinish

        [Fact]
        public void GameFinishRewardsCoinsOpensTheNextStageAndKeepsTheBestScore()
        {
            var session = TestData.NewSession();
            var state = session.UserState;

            // Clearing stage 0 with 1000 points and 2 stars pays 100 coins (5500 to 5600) and
            // opens stage 1.
            Assert.Equal(ERROR_CODE.SUCCESS, Run(new GameFinish(true, 0, 1000, 2), session));
            Assert.Equal(5600, state.Coin);
            Assert.Equal(1, state.Episode.CurrentStage);

            // A weaker replay of stage 0 pays only 80 more (5680), and the best score 1000 and 2
            // stars are kept.
            Assert.Equal(ERROR_CODE.SUCCESS, Run(new GameFinish(true, 0, 500, 1), session));
            Assert.Equal(5680, state.Coin);
            Assert.Equal(1000, state.Episode.GetScore(0));
            Assert.Equal(2, state.Episode.GetStar(0));
        }

        [Fact]
        public void GameFinishStopsAtTheEpisodeGate()
        {
            var session = TestData.NewSession();
            var episode = session.UserState.Episode;
            // With stage 39 current, clearing it does not move on to 40, and finishing 40 is
            // refused until UnlockEpisode(0) opens the gate.
            episode.CurrentStage = 39;

            Assert.Equal(ERROR_CODE.SUCCESS, Run(new GameFinish(true, 39, 100, 1), session));
            Assert.Equal(39, episode.CurrentStage);
            Assert.Equal(ERROR_CODE.CORRECT_INCAPABLE_STAGE, Run(new GameFinish(true, 40, 100, 1), session));

            Assert.Equal(ERROR_CODE.SUCCESS, Run(new UnlockEpisode(0), session));
            Assert.Equal(40, episode.CurrentStage);
            Assert.Equal(ERROR_CODE.SUCCESS, Run(new GameFinish(true, 40, 100, 1), session));
        }

        // SendHeart

        [Fact]
        public void SendHeartDeliversAHeartToTheFriend()
        {
            // The broker records each sent request with its recipient, so the checks can see what
            // left the session.
            var broker = new RecordingBroker();
            var session = TestData.NewSession(broker);

            Assert.Equal(ERROR_CODE.SUCCESS, Run(new SendHeart("f1"), session));

            Assert.Single(broker.Sent);
            Assert.Equal("f1", broker.Sent[0].Key.Uid);
            Assert.Equal(Request.CreateGiftHeart("me", session.ActionTime), broker.Sent[0].Value);
            // Besides the message, each heart sent adds one friendship point with that friend.
            Assert.Equal(1, session.UserState.FriendshipPoint["f1"]);
        }

        [Fact]
        public void SendHeartRespectsItsDailyLimit()
        {
            var session = TestData.NewSession();
            // Sending to HeartSendDayLimit different friends uses up the day's allowance, so one
            // more friend is refused although no per-friend cooltime applies.
            for (int i = 0; i < Consts.HeartSendDayLimit; i++)
                Assert.Equal(ERROR_CODE.SUCCESS, Run(new SendHeart("f" + i), session));

            Assert.Equal(ERROR_CODE.MARK_SEND_MESSAGE_EXCEED_HEART, Run(new SendHeart("other"), session));
        }

        [Fact]
        public void SendHeartRespectsThePerFriendCooltime()
        {
            var session = TestData.NewSession();
            int sentAt = session.ActionTime;
            Run(new SendHeart("f1"), session);

            // One unit before HeartSendInterval has passed, f1 is still in cooltime while f2 is
            // not. At exactly the interval f1 is accepted again, so the wait ends on the interval
            // itself.
            session.ActionTime = sentAt + Consts.HeartSendInterval - 1;
            Assert.Equal(ERROR_CODE.MARK_SEND_MESSAGE_COOLTIME_HEART_USER, Run(new SendHeart("f1"), session));
            Assert.Equal(ERROR_CODE.SUCCESS, Run(new SendHeart("f2"), session));

            session.ActionTime = sentAt + Consts.HeartSendInterval;
            Assert.Equal(ERROR_CODE.SUCCESS, Run(new SendHeart("f1"), session));
        }

        // AcceptMessage

        [Fact]
        public void AcceptMessageRefusesAnUnknownMessageAndAHeartPastTheMaximum()
        {
            var session = TestData.NewSession();
            var state = session.UserState;
            // The first request added becomes message 1, which the later calls use. Id 99 exists
            // neither as a message nor as a heart request.
            state.AddRequest(Request.CreateGiftHeart("f1", session.ActionTime));

            Assert.Equal(ERROR_CODE.ACCEPT_MESSAGE_NOT_FOUND, Run(new AcceptMessage(99), session));
            Assert.Equal(ERROR_CODE.ACCEPT_MESSAGE_NOT_FOUND, Run(new AcceptHeartReq(99), session));
            // With all five hearts a gift heart would pass the maximum, so it is refused and the
            // message stays.
            Assert.Equal(ERROR_CODE.ACCEPT_MESSAGE_OVER_HEART, Run(new AcceptMessage(1), session));

            // After one heart is spent, accepting brings the count back to 5 and removes the
            // message.
            state.ConsumeItem(Consts.ITEM_TYPE.HEART, 1, session.ActionTime);
            Assert.Equal(ERROR_CODE.SUCCESS, Run(new AcceptMessage(1), session));
            Assert.Equal(5, state.Heart);
            Assert.Empty(state.Messages);
        }

        [Fact]
        public void ThreeAcceptedUnlockRequestsOpenTheGate()
        {
            var broker = new RecordingBroker();
            var session = TestData.NewSession(broker);
            var state = session.UserState;
            // Stage 39 is current and has a score, so the player stands at the gate.
            state.Episode.CurrentStage = 39;
            state.Episode.SetScore(39, 100);

            foreach (var friend in new[] { "f1", "f2", "f3" })
            {
                // Each friend gets a session on the same broker, receives the unlock request for
                // episode 0 as message 1 and accepts it. The reply the broker recorded last is
                // then put into this user's inbox.
                var friendSession = TestData.NewSession(broker);
                friendSession.UserState.SocialInfo.Uid = friend;
                friendSession.UserState.AddRequest(Request.CreateUnlockRequest("me", 0, session.ActionTime));
                Assert.Equal(ERROR_CODE.SUCCESS, Run(new AcceptUnlockEpisode(1, 0), friendSession));
                state.AddRequest(broker.Sent[broker.Sent.Count - 1].Value);
            }
            // The keys are copied first because accepting a message removes it from Messages, and
            // changing a dictionary while it is being enumerated throws.
            foreach (var id in new List<int>(state.Messages.Keys))
                Assert.Equal(ERROR_CODE.SUCCESS, Run(new AcceptMessage(id), session));

            // Three accepted helps raise LastUnlockIndex to 1 and move CurrentStage past the gate
            // to 40.
            Assert.Equal(1, state.Episode.LastUnlockIndex);
            Assert.Equal(40, state.Episode.CurrentStage);
        }

        // BuyItem

        [Fact]
        public void BuyItemPaysAndRewards()
        {
            var session = TestData.NewSession();

            // cash_1 costs 1000 coins (5500 to 4500) and adds one cash to the starting 10.
            Assert.Equal(ERROR_CODE.SUCCESS, Run(new BuyItem("cash_1"), session));
            Assert.Equal(4500, session.UserState.Coin);
            Assert.Equal(11, session.UserState.Cash);
        }

        [Fact]
        public void BuyItemRefusesAnUnknownSkuAndTooFewCoins()
        {
            var session = TestData.NewSession();

            // An unknown SKU is refused. heart_5 costs more than the 5500 coins held, and neither
            // attempt changes coins or hearts.
            Assert.Equal(ERROR_CODE.USEITEM_NOT_FOUND_SKU, Run(new BuyItem("nothing"), session));
            Assert.Equal(ERROR_CODE.NOT_ENOUGH_COIN, Run(new BuyItem("heart_5"), session));
            Assert.Equal(5500, session.UserState.Coin);
            Assert.Equal(5, session.UserState.Heart);
        }

        // DailyReward

        [Fact]
        public void DailyRewardRefusesTwiceInADay()
        {
            var session = TestData.NewSession();

            // The first claim pays 100 coins (5500 to 5600) and counts one reward.
            Assert.Equal(ERROR_CODE.SUCCESS, Run(new DailyReward(), session));
            Assert.Equal(5600, session.UserState.Coin);
            Assert.Equal(1, session.UserState.DailyReward.RewardCount);

            Assert.Equal(ERROR_CODE.INVALIDATE_REWARD_DATE, Run(new DailyReward(), session));
            Assert.Equal(5600, session.UserState.Coin);
        }

        [Fact]
        public void DailyRewardGivesTheNextRewardNextDayAndStartsOverAfterThreeDaysAway()
        {
            var session = TestData.NewSession();
            var daily = session.UserState.DailyReward;
            // Payment dates here are set relative to Timestamp.ToTimestamp(true) and not to the
            // session's ActionTime.
            int now = Timestamp.ToTimestamp(true);

            // A last payment one Consts.DD ago makes this the next reward in the run, which pays
            // one cash (10 to 11).
            daily.RewardPaymentDates = new List<int> { now - Consts.DD };
            Assert.Equal(ERROR_CODE.SUCCESS, Run(new DailyReward(), session));
            Assert.Equal(11, session.UserState.Cash);

            // A last payment DailyRewardResetInterval ago starts the run over: the first reward's
            // 100 coins again and a RewardCount of 1.
            daily.RewardPaymentDates = new List<int> { now - Consts.DailyRewardResetInterval };
            Assert.Equal(ERROR_CODE.SUCCESS, Run(new DailyReward(), session));
            Assert.Equal(5600, session.UserState.Coin);
            Assert.Equal(1, daily.RewardCount);
        }
    }
}
