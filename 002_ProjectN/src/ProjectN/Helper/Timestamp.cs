using System;

namespace ProjectN.Helper
{
    public static class Timestamp
    {
        /// <summary>
        /// Server clock minus local clock in seconds, set at login.
        /// </summary>
        public static int TimeDiff { get; set; }

        /// <summary>
        /// Local Unix seconds; with applyServerDiff, moved onto the server clock by TimeDiff.
        /// </summary>
        public static int ToTimestamp(bool applyServerDiff = false)
        {
            int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            if (applyServerDiff)
                return now + TimeDiff;

            return now;
        }
    }
}
