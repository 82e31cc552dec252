/*
 * Item type and count a redeemed coupon grants, read through GetCouponResult.
 */
namespace ProjectN.GameAction.Result
{
    public class AcceptCouponResult : BaseResult
    {
        public Consts.ITEM_TYPE ItemType { get; set; }
        public int ItemCount { get; set; }
    }
}
