/*
 * Coupon redemption settled on the server: Try always passes and Run returns WAIT_FOR_RESPONSE, so
 * the granted item arrives later as an AcceptCouponResult read through GetCouponResult.
 */
using ProjectN.GameAction.Result;

namespace ProjectN.GameAction
{
    [Action(typeof(AcceptCouponResult))]
    public class AcceptCoupon : BaseAction
    {
        protected string couponKey;

        public AcceptCoupon(string key)
            : base(key)
        {
            // Args keeps the key as given; only this copy is lowercased.
            this.couponKey = key.ToLower();
        }

        public override bool RunOnServer { get { return true; } }

        public override ERROR_CODE Try()
        {
            return ERROR_CODE.SUCCESS;
        }

        public override ERROR_CODE Run()
        {
            return ERROR_CODE.WAIT_FOR_RESPONSE;
        }

        public AcceptCouponResult GetCouponResult()
        {
            return this.ExtraResult as AcceptCouponResult;
        }
    }
}
