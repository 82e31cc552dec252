/*
 * Social identity made of a network kind and a uid, compared by value, with a hash built from
 * both.
 */
using ProjectN.State;
using System;

namespace ProjectN
{
    public class SocialInfo
    {
        public Consts.SOCIAL Social { get; set; }
        public string Uid { get; set; }

        public override bool Equals(object obj)
        {
            SocialInfo other = obj as SocialInfo;
            if (other != null && other.Social == this.Social && string.Equals(other.Uid, this.Uid))
            {
                return true;
            }

            // Reached when the kinds or uids differ, or when obj is not a SocialInfo; reference
            // comparison then decides.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Computed here, not by string.GetHashCode, which differs between processes: client and
            // server must agree (UserState.EnableFreeHeartEvent).
            int hash = 0;
            foreach (char c in Social.ToString() + Uid)
                hash = hash * 31 + c;
            return hash;
        }
    }
}
