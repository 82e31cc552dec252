/*
 * Tells the player they are short of diamonds (CASH), coins or hearts, and offers to buy more or
 * to ask friends. Show takes the ITEM_TYPE as its first argument. Setup stores that type and fills
 * the two text labels, and OnBuy and OnAsk both act on the stored type.
 */
using Galnovik;
using UnityEngine;
using static ProjectN.Consts;
using Social;

namespace ProjectN.Window
{
    //*================================================================================
    //* Class: NotEnoughGoodsWindow
    //*================================================================================
    public class NotEnoughGoodsWindow : Window
    {
		public OUILabel content1;
		public OUILabel content2;
        public OUILabel buyLabel;
       	public OUILabel askLabel;

		/// <summary>
		/// The type starts at NONE, meaning not set, until Setup runs; OnBuy would pass NONE through
		/// to OpenShop.
		/// </summary>
		protected ITEM_TYPE type = ITEM_TYPE.NONE;
        public NotEnoughGoodsWindow()
        {
        }

		//*================================================================================
		public override void Show(params object[] args)
		{
			base.Show(args);
			
			var itemType = (ITEM_TYPE)args[0];
			Setup(itemType);
		}
		
		//*================================================================================
		public void Setup(ITEM_TYPE type)
		{
			this.type = type;
			// Types other than CASH, COIN and HEART match no case and leave the labels as they
			// were.
			switch(type)
			{
			    case ITEM_TYPE.CASH:
					OOO.Set(content1, "다이아가 부족해요.");
					OOO.Set(content2, "다이아를 구입하시거나 친구의 도움을 받아보세요.");
				    break;
			    case ITEM_TYPE.COIN:
					OOO.Set(content1, "코인이 부족해요.");
					OOO.Set(content2, "코인을 구입하시거나 친구의 도움을 받아보세요.");
				    break;
			    case ITEM_TYPE.HEART:
					OOO.Set(content1, "하트가 부족해요.");
					OOO.Set(content2, "하트를 구입하시거나 친구의 도움을 받아보세요.");
				    break;
			}
		}

		//*================================================================================
		public void OnBuy()
		{
			// Closes this window before opening the shop for the stored type.
			Close();
			MonoSingleton<WindowManager>.Instance.OpenShop(this.type);
		}

		//*================================================================================
		public void OnAsk()
		{
			var social = MonoSingleton<SocialHandler>.Instance;
			if(social.IsGuestMode == true)
			{
				MonoSingleton<WindowManager>.Instance.Open<GuestModeWindow1>();
				// Guests see the guest window and this one stays open, because the return comes
				// before Close.
				return;
			}
			Close();
			// Any type other than HEART asks friends for a gift, and that includes CASH.
			if(this.type == ITEM_TYPE.HEART)
				MonoSingleton<WindowManager>.Instance.OpenRequest(MESSAGE_TYPE.HEART_REQUEST);
			else
				MonoSingleton<WindowManager>.Instance.OpenRequest(MESSAGE_TYPE.GIFT_REQUEST);
		}
    }
}
