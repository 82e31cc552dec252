/*
 * Checks LanneRo's JsonConverter on game data. A full UserState written and read back must give
 * the same JSON again. Members of unusual types keep their values. Members missing from the JSON
 * keep the type's defaults. Client action JSON is read into ActionWrapper, and malformed text
 * throws FormatException.
 */
using System;
using System.Collections.Generic;
using LanneRo.Convert;
using ProjectN.Packet;
using ProjectN.State;
using ProjectN.State.SubState.Data;
using Xunit;

namespace ProjectN.Tests
{
    public class LanneRoTests
    {
        [Fact]
        public void UserStateSurvivesToJsonAndBack()
        {
            var session = TestData.NewSession();
            var state = session.UserState;
            // 123 coins on top of the starting 5500 give the 5623 checked below. The quote and
            // slash in the sender uid test string escaping.
            state.RewardItem(Consts.ITEM_TYPE.COIN, 123);
            state.ConsumeItem(Consts.ITEM_TYPE.HEART, 2);
            state.RewardItem(Consts.ITEM_TYPE.BOOST1, 2);
            state.AddRequest(Request.CreateGiftHeart("f\"1/", 77));
            state.Counter.Mark(session.ActionTime, ProjectN.State.SubState.Counter.CounterTypes.HEART_SEND_FRIENDS, "f1");
            state.Episode.SetScore(3, 4500);
            state.DailyReward.AddRewardPaymentDate();
            // 4000000000 is above int's maximum, so it checks that DataHash round-trips as an
            // unsigned value.
            state.DataHash = 4000000000;

            string json = JsonConverter.ToJSON(state);
            var back = JsonConverter.ToObject<UserState>(json);

            // Writing the read-back object must reproduce the text exactly, member order and
            // escaping included.
            Assert.Equal(json, JsonConverter.ToJSON(back));
            Assert.Equal(state.Heart, back.Heart);
            Assert.Equal(5623, back.Coin);
            Assert.Equal(2, back.Boost.GetCount(Consts.ITEM_TYPE.BOOST1));
            Assert.Equal(state.Messages[1], back.Messages[1]);
            Assert.Equal(4500, back.Episode.GetScore(3));
            // Test returning false after Mark shows the per-friend mark survived the round trip.
            Assert.False(back.Counter.Test(session.ActionTime, ProjectN.State.SubState.Counter.CounterTypes.HEART_SEND_FRIENDS, "f1"));
            Assert.Equal(4000000000u, back.DataHash);
        }

        class Odd
        {
            public enum Small : byte { A, B }
            public Small Size { get; set; }
            public short Count { get; set; }
            public char Letter { get; set; }
            public decimal Price { get; set; }
            public DateTime When { get; set; }
            /// <summary>
            /// The indexer and the write-only property cannot be read, so the converter has to skip
            /// them when writing.
            /// </summary>
            public int this[int i] { get { return i; } set { } }
            public string WriteOnly { set { } }
        }

        [Fact]
        public void SmallNumbersEnumsOfOtherSizesAndDatesKeepTheirValueAndIndexersAreLeftOut()
        {
            var when = new DateTime(2026, 12, 14, 10, 0, 0);
            // A byte-based enum, a short above 255, a char, a decimal and a DateTime each go
            // through one round trip.
            string json = JsonConverter.ToJSON(new Odd { Size = Odd.Small.B, Count = 300, Letter = 'x', Price = 2.5m, When = when });
            var back = JsonConverter.ToObject<Odd>(json);

            Assert.Equal(Odd.Small.B, back.Size);
            Assert.Equal(300, back.Count);
            Assert.Equal('x', back.Letter);
            Assert.Equal(2.5m, back.Price);
            Assert.Equal(when, back.When);
        }

        [Fact]
        public void MissingMembersTakeTheirDefaultValue()
        {
            // Only Coin is given. Heart 5, Cash 10 and AgreementTime -1 come from the type's own
            // defaults.
            var state = JsonConverter.ToObject<UserState>("{\"Coin\":7}");

            Assert.Equal(7, state.Coin);
            Assert.Equal(5, state.Heart);
            Assert.Equal(10, state.Cash);
            Assert.Equal(-1, state.AgreementTime);
        }

        [Fact]
        public void ActionWrapperReadsPlainArgsAndIgnoresUnknownMembers()
        {
            var wrapper = JsonConverter.ToObject<ActionWrapper>(
                " {\"ActionName\":\"GameStart\", \"Args\":[3,[100,101],true,\"a\\\"\\u00e9\\n\",2.5],\"ExecuteTime\":9,\"ActionId\":2,\"Action\":{},\"ActionCallback\":null}");

            Assert.Equal("GameStart", wrapper.ActionName);
            Assert.Equal(3, wrapper.Args[0]);
            // Whole numbers come back as int, even inside a nested list of object, while 2.5 comes
            // back as double.
            Assert.Equal(new List<object> { 100, 101 }, wrapper.Args[1]);
            Assert.Equal(true, wrapper.Args[2]);
            Assert.Equal("a\"\u00e9\n", wrapper.Args[3]);
            Assert.Equal(2.5, wrapper.Args[4]);
            Assert.Equal(2, wrapper.ActionId);
        }

        [Fact]
        public void BrokenJsonThrows()
        {
            // A truncated object and text after the closing brace must both throw FormatException
            // rather than return part of a result.
            Assert.Throws<FormatException>(() => JsonConverter.ToObject<ActionWrapper>("{\"ActionName\":\"x\""));
            Assert.Throws<FormatException>(() => JsonConverter.ToObject<ActionWrapper>("{} x"));
        }
    }
}
