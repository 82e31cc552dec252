/*
 * In-app payment verification deferred to the server: it carries the receipt data, its signature
 * and a consume flag, Try always passes and Run returns WAIT_FOR_RESPONSE without touching state.
 * The nested classes give the shapes of Google Play and Apple receipts.
 */
using System;
using System.Net.Sockets;


namespace ProjectN.GameAction
{
    public class Payment : BaseAction
    {
        /// <summary>
        /// Property names mirror Google Play's purchase JSON fields, keeping their lowercase
        /// spelling.
        /// </summary>
        public class GoogleReceipt
        {
            public String orderId { get; set; }
            public String packageName { get; set; }
            public String productId { get; set; }
            public long purchaseTime { get; set; }
            public int purchaseState { get; set; }
            public String developerPayload { get; set; }
            public String purchaseToken { get; set; }
        }

        /// <summary>
        /// Every field is a string, including numeric ones such as quantity and the _ms timestamps.
        /// </summary>
        public class AppleReceipt
        {
            public String original_purchase_date_pst { get; set; }
            public String purchase_date_ms { get; set; }
            public String unique_identifier { get; set; }
            public String original_transaction_id { get; set; }
            public String bvrs { get; set; }
            public String transaction_id { get; set; }
            public String quantity { get; set; }
            public String unique_vendor_identifier { get; set; }
            public String item_id { get; set; }
            public String product_id { get; set; }
            public String purchase_date { get; set; }
            public String original_purchase_date { get; set; }
            public String purchase_date_pst { get; set; }
            public String bid { get; set; }
            public String original_purchase_date_ms { get; set; }
        }

        /// <summary>
        /// Apple's verification reply: the receipt plus a numeric status.
        /// </summary>
        public class AppleReceiptResult
        {
            public AppleReceipt receipt { get; set; }
            public int status { get; set; }
        }

        protected string Data;
        protected string Sign;
        /// <summary>
        /// Nothing here reads Data, Sign or Consume; they travel with the action alongside Args.
        /// </summary>
        protected bool Consume;

        public Payment(string data, string sign, bool consume) : base(data, sign, consume)
        {
            Data = data;
            Sign = sign;
            Consume = consume;
        }

        public override bool RunOnServer
        {
            get
            {
                return true;
            }
        }

        public override ERROR_CODE Try()
        {
            return ERROR_CODE.SUCCESS;
        }

        public override ERROR_CODE Run()
        {
            return ERROR_CODE.WAIT_FOR_RESPONSE;
        }
    }
}
