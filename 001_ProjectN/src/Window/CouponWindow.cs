/*
 * Reads the code typed into the coupon field and passes it to LogicHelper.AcceptCoupon. When that
 * call reports success, the coupon result becomes a Reward, this window closes and the reward
 * window opens.
 */
namespace ProjectN.Window
{
	#region ExternalNamespaces
	using UnityEngine;
    using ProjectN.GameAction.Result;
    using ProjectN.GameData;
    using ProjectN.Helper;
    #endregion

	public class CouponWindow : Window
	{
		#region Variables
		public UIInput CouponInput;
		#endregion

		public void OnSubmit()
		{
			var key = OOO.Get(this.CouponInput);
            
            LogicHelper.AcceptCoupon(key, (result, couponResult) =>
				{
					// On a false result the callback does nothing, so the window stays open and
					// the typed code remains for another try.
					if (result == true)
					{
                        // 보상 데이터를 만들어 보상 창으로 보여준다.
                        Reward rewardData = new Reward()
                        {
                            ItemType = couponResult.ItemType,
                            Count = couponResult.ItemCount,
                            Image = "daily_cash_2",
                        };

						// The coupon window is closed before the reward window opens, so the
						// reward window is not left sitting over the coupon window.
						this.Close();
                        MonoSingleton<WindowManager>.Instance.OpenReward(rewardData);
					}
				});
		}
	}
}
