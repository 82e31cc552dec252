// Stand-in for the game's server: the accounts, their sessions and the action replay, kept in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LanneRo.Convert;
using ProjectN;
using ProjectN.GameAction;
using ProjectN.GameAction.Result;
using ProjectN.GameData;
using ProjectN.Packet;
using ProjectN.Packet.Request;
using ProjectN.Packet.Response;
using ProjectN.SessionContext;
using ProjectN.State;
using ProjectN.State.SubState;

namespace GameServer
{
    public class AccountStore
    {
        class Session
        {
            public string Key;
            public int LastActionId;
            public Dictionary<int, ActionExecuteResult> Results = new Dictionary<int, ActionExecuteResult>();
        }

        class Coupon
        {
            public Consts.ITEM_TYPE ItemType { get; set; }
            public int ItemCount { get; set; }
            public int ExpireTime { get; set; }
        }

        readonly Dictionary<string, UserState> accounts = new Dictionary<string, UserState>();
        readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        readonly Dictionary<string, GameDataCacheInfo> gameDatas;
        readonly Dictionary<string, Coupon> coupons = new Dictionary<string, Coupon>();

        public AccountStore(string dataDir)
        {
            gameDatas = LoadGameDatas(dataDir);
            GameDataBroker.Reset();
            GameDataBroker.Load(gameDatas);

            var couponFile = Path.Combine(dataDir, "..", "Coupon.json");
            if (File.Exists(couponFile))
            {
                foreach (var pair in JsonConverter.ToObject<Dictionary<string, Coupon>>(File.ReadAllText(couponFile)))
                    coupons[pair.Key.ToLower()] = pair.Value;
            }
        }

        static string KeyOf(Consts.SOCIAL social, string uid)
        {
            return (int)social + ":" + uid;
        }

        static int Now()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        public UserState Find(Consts.SOCIAL social, string uid)
        {
            UserState state;
            accounts.TryGetValue(KeyOf(social, uid), out state);
            return state;
        }

        #region login

        public LoginResponse Login(LoginRequest request)
        {
            var social = request.SocialInfo;
            Session saved = null;
            if (!string.IsNullOrEmpty(request.SavedToken))
                sessions.TryGetValue(request.SavedToken, out saved);

            // Actions the client could not send before it stopped are run on the session they belong to.
            if (saved != null && request.SavedActions != null)
                RunActions(saved, request.SavedActions);

            var response = new LoginResponse { LoginResult = LoginResponse.LoginResultCode.SUCCESS };
            string uid = social.Uid;
            if (social.Social == Consts.SOCIAL.SELF && (string.IsNullOrEmpty(uid) || Find(social.Social, uid) == null))
                uid = string.IsNullOrEmpty(uid) ? Guid.NewGuid().ToString("N") : uid;

            string key = KeyOf(social.Social, uid);
            UserState state = Find(social.Social, uid);
            UserState previous = null;
            if (saved != null && saved.Key != key)
                accounts.TryGetValue(saved.Key, out previous);

            if (previous != null && social.Social != Consts.SOCIAL.SELF && previous.SocialInfo.Social == Consts.SOCIAL.SELF)
            {
                if (state == null)
                {
                    // The guest's game is linked to the social account.
                    accounts.Remove(saved.Key);
                    state = previous;
                }
                else if (request.LoginMode == LoginRequest.LoginState.NORMAL)
                {
                    response.LoginResult = LoginResponse.LoginResultCode.CONFLICT_ID;
                    response.ConflictIdLevel = state.Episode.CurrentStage;
                    response.ServerTime = Now();
                    return response;
                }
                else if (request.LoginMode == LoginRequest.LoginState.UNDO)
                {
                    // The game on this device overwrites the one found under the social id.
                    accounts.Remove(saved.Key);
                    state = previous;
                }
                else
                {
                    accounts.Remove(saved.Key);
                }
            }

            if (state == null)
                state = NewUser();
            state.SocialInfo = new SocialInfo { Social = social.Social, Uid = uid };
            state.Friends = request.Friends ?? new List<string>();
            state.Language = request.Language;
            state.PushToken = new PushTokenInfo { OSType = request.OSType, Token = request.PushDeviceToken };
            accounts[key] = state;

            string token = Guid.NewGuid().ToString("N");
            sessions[token] = new Session { Key = key };
            state.LastActionId = 0;

            response.AccessToken = token;
            response.UserState = state;
            response.FriendStates = new List<FriendState>();
            foreach (var friendUid in state.Friends)
            {
                var friend = Find(social.Social, friendUid);
                if (friend != null)
                    response.FriendStates.Add(new FriendState { Uid = friendUid, CurrentStage = friend.Episode.CurrentStage, MessageBlocked = friend.MessageBlocked });
            }
            response.GameDatas = gameDatas;
            response.NoticeURLs = new List<string>();
            response.ServerTime = Now();
            return response;
        }

        static UserState NewUser()
        {
            var state = UserState.Create();
            if (state.Messages == null) state.Messages = new Dictionary<int, ProjectN.State.SubState.Data.Request>();
            if (state.Episode == null) state.Episode = JsonConverter.ToObject<EpisodeState>("{}");
            if (state.Episode.score == null) state.Episode.score = new Dictionary<int, int>();
            if (state.Episode.star == null) state.Episode.star = new Dictionary<int, int>();
            if (state.Episode.UnlockHelped == null) state.Episode.UnlockHelped = new Dictionary<int, UnlockHelp>();
            if (state.Counter == null) state.Counter = new Counter();
            if (state.Boost == null) state.Boost = new BoostState();
            state.Boost.Init();
            if (state.DailyReward == null) state.DailyReward = new DailyRewardState();
            if (state.FriendshipPoint == null) state.FriendshipPoint = new Dictionary<string, int>();
            return state;
        }

        #endregion

        #region sync

        public SyncResponse Sync(SyncRequest request)
        {
            Session session;
            UserState state;
            if (request.AccessToken == null || !sessions.TryGetValue(request.AccessToken, out session) || !accounts.TryGetValue(session.Key, out state))
                return new SyncResponse { SyncResult = SyncResponse.SyncResultCode.EXPIRED_TOKEN, Results = new List<ActionExecuteResult>(), ServerTime = Now() };

            var results = RunActions(session, request.Actions ?? new List<ActionWrapper>());
            return new SyncResponse { SyncResult = SyncResponse.SyncResultCode.SUCCESS, Results = results, UserState = state, ServerTime = Now() };
        }

        List<ActionExecuteResult> RunActions(Session session, List<ActionWrapper> actions)
        {
            var results = new List<ActionExecuteResult>();
            UserState state;
            if (!accounts.TryGetValue(session.Key, out state))
                return results;

            foreach (var wrapper in actions.OrderBy(a => a.ActionId))
            {
                ActionExecuteResult result;
                if (wrapper.ActionId <= session.LastActionId)
                {
                    // Sent again after a lost reply: the stored result answers, the action is not run twice.
                    if (session.Results.TryGetValue(wrapper.ActionId, out result))
                        results.Add(result);
                    continue;
                }

                result = RunAction(state, wrapper);
                session.Results[wrapper.ActionId] = result;
                session.LastActionId = wrapper.ActionId;
                state.LastActionId = wrapper.ActionId;
                results.Add(result);
            }
            return results;
        }

        ActionExecuteResult RunAction(UserState state, ActionWrapper wrapper)
        {
            var result = new ActionExecuteResult { ActionId = wrapper.ActionId, RunResult = BaseAction.ERROR_CODE.ACTION_NOT_FOUND };
            BaseAction action;
            try
            {
                action = CreateAction(wrapper);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: cannot make " + wrapper.ActionName + ": " + e.Message);
                return result;
            }
            if (action == null)
                return result;

            action.SessionContext = new BaseSessionContext { UserState = state, ActionTime = wrapper.ExecuteTime };
            try
            {
                result.RunResult = RunOnServer(state, action);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: " + wrapper.ActionName + " failed: " + e);
                result.RunResult = BaseAction.ERROR_CODE.EPIC_FAIL;
            }

            var extra = typeof(BaseAction).GetField("ExtraResult", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(action);
            if (extra != null)
                result.PackedExtraResult = JsonConverter.ToJSON(extra);
            return result;
        }

        BaseAction.ERROR_CODE RunOnServer(UserState state, BaseAction action)
        {
            if (action is Payment)
                return BaseAction.ERROR_CODE.PAYMENT_VERIFY_FAIL; // no receipt can be verified here

            if (action is FriendRank)
            {
                var ranks = new List<RankState>();
                int stage = Convert.ToInt32(action.Args[0]);
                foreach (var uid in (IEnumerable)action.Args[1])
                {
                    var friend = Find(state.SocialInfo.Social, Convert.ToString(uid));
                    if (friend != null)
                        ranks.Add(new RankState { uid = Convert.ToString(uid), score = friend.Episode.GetScore(stage) });
                }
                SetExtraResult(action, new FriendRankResult { Ranks = ranks });
                return BaseAction.ERROR_CODE.SUCCESS;
            }

            if (action is AcceptCoupon)
                return AcceptCoupon(state, action);

            var code = action.Run();
            if (code == BaseAction.ERROR_CODE.WAIT_FOR_RESPONSE && action is BuyItem)
                code = (BaseAction.ERROR_CODE)typeof(BuyItem).GetMethod("RunInternal", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(action, null);
            return code;
        }

        BaseAction.ERROR_CODE AcceptCoupon(UserState state, BaseAction action)
        {
            string key = Convert.ToString(action.Args[0]).ToLower();
            Coupon coupon;
            if (!coupons.TryGetValue(key, out coupon))
                return BaseAction.ERROR_CODE.COUPON_INVALID;
            if (coupon.ExpireTime > 0 && coupon.ExpireTime < action.SessionContext.ActionTime)
                return BaseAction.ERROR_CODE.COUPON_EXPIRE_DATE;
            if (state.CouponHistory == null)
                state.CouponHistory = new List<string>();
            if (state.CouponHistory.Contains(key))
                return BaseAction.ERROR_CODE.COUPON_ALREADY_USED;

            state.CouponHistory.Add(key);
            state.RewardItem(coupon.ItemType, coupon.ItemCount);
            SetExtraResult(action, new AcceptCouponResult { ItemType = coupon.ItemType, ItemCount = coupon.ItemCount });
            return BaseAction.ERROR_CODE.SUCCESS;
        }

        static void SetExtraResult(BaseAction action, BaseResult extra)
        {
            typeof(BaseAction).GetField("ExtraResult", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(action, extra);
        }

        /// <summary>Builds the action by its class name, calling the constructor with the arguments in order.</summary>
        static BaseAction CreateAction(ActionWrapper wrapper)
        {
            var type = typeof(BaseAction).Assembly.GetType("ProjectN.GameAction." + wrapper.ActionName);
            if (type == null || !typeof(BaseAction).IsAssignableFrom(type))
                return null;

            var args = wrapper.Args ?? new List<object>();
            foreach (var ctor in type.GetConstructors())
            {
                var parameters = ctor.GetParameters();
                if (parameters.Length != args.Count)
                    continue;
                var values = new object[args.Count];
                for (int i = 0; i < values.Length; i++)
                    values[i] = ConvertArg(args[i], parameters[i].ParameterType);
                return (BaseAction)ctor.Invoke(values);
            }
            return null;
        }

        static object ConvertArg(object value, Type type)
        {
            if (value == null)
                return null;
            if (type.IsInstanceOfType(value))
                return value;
            if (type.IsEnum)
                return Enum.ToObject(type, Convert.ToInt64(value));
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                return Convert.ChangeType(value, type);
            return JsonConverter.ToObject(type, JsonConverter.ToJSON(value));
        }

        #endregion

        public UnregisterResponse Unregister(UnregisterRequest request)
        {
            Session session;
            if (request.AccessToken == null || !sessions.TryGetValue(request.AccessToken, out session) || !accounts.Remove(session.Key))
                return new UnregisterResponse { Deleted = false, ServerTime = Now() };

            foreach (var token in sessions.Where(p => p.Value.Key == session.Key).Select(p => p.Key).ToList())
                sessions.Remove(token);
            return new UnregisterResponse { Deleted = true, ServerTime = Now() };
        }

        static Dictionary<string, GameDataCacheInfo> LoadGameDatas(string dataDir)
        {
            var datas = new Dictionary<string, GameDataCacheInfo>();
            if (!Directory.Exists(dataDir))
                return datas;
            foreach (var file in Directory.GetFiles(dataDir, "*.json"))
            {
                string json = File.ReadAllText(file);
                datas[Path.GetFileNameWithoutExtension(file)] = new GameDataCacheInfo { Hash = StableHash(json), Data = JsonConverter.ToJsonObject(json) };
            }
            return datas;
        }

        static int StableHash(string text)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in text)
                    hash = (hash ^ c) * 16777619;
                return hash;
            }
        }
    }

    /// <summary>Delivers a message to the target account's mailbox.</summary>
    public class ServerMessageBroker : BaseMessageBroker
    {
        readonly AccountStore store;

        public ServerMessageBroker(AccountStore store)
        {
            this.store = store;
        }

        public override void AppendMyMessage(UserState userState, ProjectN.State.SubState.Data.Request message)
        {
            userState.AddRequest(message);
        }

        public override void AppendMessage(SocialInfo socialInfo, ProjectN.State.SubState.Data.Request message)
        {
            var target = store.Find(socialInfo.Social, socialInfo.Uid);
            if (target != null)
                target.AddRequest(message);
        }
    }
}
