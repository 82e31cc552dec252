namespace ProjectN.Window
{
    #region ExternalNamespaces
    using System;
    using System.Collections.Generic;

    using ProjectN.GameAction.Result;
    using ProjectN.State.SubState.Data;
    #endregion

    /// <summary>
    /// What the windows show, kept apart from the state: values that raise OnChange when they
    /// change, the last game result, the notices of the login and the mails already taken.
    /// </summary>
    public static class WindowModel
    {
        #region Nested Types
        public class ObservableInt
        {
            private int value;

            public event Action<int> OnChange;

            public int Value
            {
                get
                {
                    return this.value;
                }
            }

            /// <summary>
            /// OnChange runs only when the value differs from the one kept.
            /// </summary>
            public void SetValue(int newValue)
            {
                if (this.value == newValue)
                {
                    return;
                }

                this.value = newValue;
                if (this.OnChange != null)
                {
                    this.OnChange(newValue);
                }
            }
        }

        /// <summary>
        /// Mails taken in this run, so their rows stay disabled until the state drops them.
        /// </summary>
        public class MessageStateSet
        {
            private List<Request> received = new List<Request>();

            public bool IsReceived(Request request)
            {
                return this.received.Contains(request);
            }

            public void Receive(Request request)
            {
                if (!this.received.Contains(request))
                {
                    this.received.Add(request);
                }
            }
        }
        #endregion

        #region Variables
        public static readonly ObservableInt Coin = new ObservableInt();
        public static readonly ObservableInt Cash = new ObservableInt();
        public static readonly ObservableInt Heart = new ObservableInt();
        public static readonly ObservableInt HeartTime = new ObservableInt();
        public static readonly ObservableInt MessageCount = new ObservableInt();
        public static readonly ObservableInt Level = new ObservableInt();

        public static readonly MessageStateSet MessageStates = new MessageStateSet();

        public static Dictionary<string, string> ShopBanner = new Dictionary<string, string>();

        /// <summary>
        /// Scores at stage start and end, for the boast after beating a friend's score.
        /// </summary>
        public static readonly StageWinHighScoreChecker StageHighScoreChecker = new StageWinHighScoreChecker();
        #endregion

        #region Properties
        /// <summary>
        /// Set by LogicHelper.GameFinish and read by the result windows; the stage editor's test
        /// play asks no server, so its result windows show no reward.
        /// </summary>
        public static GameFinishResult GameFinishResult { get; set; } = new GameFinishResult();

        public static List<string> NoticeUrls { get; set; }

        public static bool IsEvent { get; set; }
        #endregion
    }
}
