using System.Collections.Generic;

namespace ProjectN.Packet.Request
{
    public class LoginRequest : BaseRequest
    {
        /// <summary>
        /// NORMAL on the first try; after a CONFLICT_ID answer, OVERWRITE takes the game found on
        /// the server and UNDO ignores it.
        /// </summary>
        public enum LoginState
        {
            NORMAL = 0,
            OVERWRITE = 1,
            UNDO = 2,
        }

        public List<string> Friends { get; set; }
        public SocialInfo SocialInfo { get; set; }
        public List<ActionWrapper> SavedActions { get; set; }
        public string SavedToken { get; set; }
        public Dictionary<string, int> GameDataHashs { get; set; }
        public int Version { get; set; }
        public Consts.OS OSType { get; set; }
        public string PushDeviceToken { get; set; }
        public string GuestId { get; set; }
        public LoginState LoginMode { get; set; }
        public Consts.Language Language { get; set; }

        public LoginRequest()
        {
        }
    }
}
