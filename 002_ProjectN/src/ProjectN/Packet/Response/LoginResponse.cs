/*
 * Login reply holding a result code, the user's state, friend states, an access token, the latest
 * version, a map of cached game data info by name, notice links and text, a conflict level and a
 * test-event flag. All members are settable properties, and the empty constructor leaves every
 * reference null.
 */
using System.Collections.Generic;
using ProjectN.State;
using ProjectN.State.SubState;

namespace ProjectN.Packet.Response
{
    public class LoginResponse : BaseResponse
    {
        /// <summary>
        /// Each code has an explicit value, so reordering the members keeps their numbers.
        /// </summary>
        public enum LoginResultCode
        {
            SUCCESS = 0,
            VERSION_ERROR = 10, //강제업뎃
            DUPLICATE_LINK = 20, //중복로그인
            CONFLICT_ID = 30, //ID충돌
            MAINTENANCE = 40, //점검중
        }


        public LoginResultCode LoginResult { get; set; }
        public List<FriendState> FriendStates { get; set; }
        public string AccessToken { get; set; }

        public UserState UserState { get; set; }
        public int LastVersion { get; set; }
        public Dictionary<string, ProjectN.GameData.GameDataCacheInfo> GameDatas { get; set; }

        public List<string> NoticeURLs { get; set; }
        public string ServerNotice { get; set; }
        public int ConflictIdLevel { get; set; }
        public bool PhTestEvent { get; set; }

        public LoginResponse()
        {
        }
    }
}
