/*
 * Shared setup for tests of the game logic outside the engine. RecordingBroker keeps each outgoing
 * message in a list instead of delivering it. TestData.LoadGameData serializes three small tables,
 * for shop, boosts and daily rewards, and hands them to GameDataBroker. NewSession first sets up
 * Domain with a broker, then loads those tables, then returns a session for a new user "me" whose
 * action time is now.
 */
using System.Collections.Generic;
using LanneRo.Convert;
using ProjectN;
using ProjectN.GameData;
using ProjectN.Helper;
using ProjectN.SessionContext;
using ProjectN.State;
using ProjectN.State.SubState.Data;
using Xunit;

// The game data and the message broker are process-wide singletons.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ProjectN.Tests
{
    /// <summary>
    /// Records what the actions send to other players.
    /// </summary>
    public class RecordingBroker : BaseMessageBroker
    {
        /// <summary>
        /// Messages are kept in the order they were sent, each paired with its recipient, so tests
        /// can assert on Sent directly.
        /// </summary>
        public List<KeyValuePair<SocialInfo, Request>> Sent = new List<KeyValuePair<SocialInfo, Request>>();

        public override void AppendMessage(SocialInfo socialInfo, Request message)
        {
            Sent.Add(new KeyValuePair<SocialInfo, Request>(socialInfo, message));
        }
    }

    public static class TestData
    {
        /// <summary>
        /// Loads small game-data tables through GameDataBroker, as a login does.
        /// </summary>
        public static void LoadGameData()
        {
            var shop = new Shop();
            // cash_1 costs 1000 coins for 1 cash, and heart_5 costs 6000 coins for 5 hearts.
            shop.Items["cash_1"] = new Shop.ShopInfo { SKU = "cash_1", ConsumeItemType = Consts.ITEM_TYPE.COIN, ConsumeCount = 1000, RewardItemType = Consts.ITEM_TYPE.CASH, RewardCount = 1 };
            shop.Items["heart_5"] = new Shop.ShopInfo { SKU = "heart_5", ConsumeItemType = Consts.ITEM_TYPE.COIN, ConsumeCount = 6000, RewardItemType = Consts.ITEM_TYPE.HEART, RewardCount = 5 };
            shop.GiftItems[Consts.ITEM_TYPE.PACKAGE1] = new Shop.GiftInfo { SKU = "package_1", ItemType = Consts.ITEM_TYPE.PACKAGE1, Heart = 1, Cash = 2, Coin = 3 };

            var boosts = new BoostData();
            boosts.Boosts.Add(new BoostData.BoostInfo { type = Consts.ITEM_TYPE.BOOST1, sku = "boost_1" });
            // The in-game boost has a cool time of 3 hours.
            boosts.Boosts.Add(new BoostData.BoostInfo { type = Consts.ITEM_TYPE.INBOOST1, sku = "inboost_1", ingame = true, cooltime_h = 3 });

            var daily = new DailyRewardData();
            daily.RewardMap.Add(new Reward { ItemType = Consts.ITEM_TYPE.COIN, Count = 100 });
            daily.RewardMap.Add(new Reward { ItemType = Consts.ITEM_TYPE.CASH, Count = 1 });

            // Every table is keyed by its type name, is serialized through JsonConverter and has a
            // Hash of 1.
            GameDataBroker.Reset();
            GameDataBroker.Load(new Dictionary<string, GameDataCacheInfo>
            {
                { "Shop", new GameDataCacheInfo { Hash = 1, Data = JsonConverter.ToJsonObject(shop) } },
                { "BoostData", new GameDataCacheInfo { Hash = 1, Data = JsonConverter.ToJsonObject(boosts) } },
                { "DailyRewardData", new GameDataCacheInfo { Hash = 1, Data = JsonConverter.ToJsonObject(daily) } },
            });
        }

        /// <summary>
        /// A new player "me", created long enough ago that the free-heart hour is over, acting now.
        /// </summary>
        public static BaseSessionContext NewSession(RecordingBroker broker = null)
        {
            // When no broker is passed, a new one is made and cannot be reached afterwards; pass
            // one in to inspect Sent.
            Domain.Init(broker ?? new RecordingBroker());
            LoadGameData();

            var userState = UserState.Create();
            // A creation time of 0 puts the account's start at the timestamp origin.
            userState.CreateAt = 0;
            userState.SocialInfo = new SocialInfo { Social = Consts.SOCIAL.SELF, Uid = "me" };

            // ActionTime is taken when the session is built.
            return new BaseSessionContext { UserState = userState, ActionTime = Timestamp.ToTimestamp() };
        }
    }
}
