/*
 * Shows the gifts that can be sent to one friend and lets the player ask that friend for a gift.
 * Setup fills the ShopGiftUI slots in order with gift items sorted by Cash ascending, up to the
 * number of slots. OnGiftRequest asks for confirmation, calls LogicHelper.RunSendGiftRequest with
 * the friend's UID and shows a toast on success. Closing this window also closes
 * GiftRequestNotifyWindow.
 */
using UnityEngine;
using ProjectN.Session;
using static ProjectN.GameData.Shop;
using System.Linq;
using ProjectN.Window.Component;
using ProjectN.Helper;
using ProjectN.GameAction;
using ProjectN.Packet;

namespace ProjectN
{
    namespace Window
    {
        public class SendGiftWindow : Window
        {
            public ShopGiftUI[] GIftUI;                       

            private ClientFriendState state;

            public override void Show(params System.Object[] args)
            {
                base.Show(args);

                var target = (ClientFriendState)args[0];
                Setup(target);
            }

            private void Setup(ClientFriendState target)
            {
                // state is assigned before the null check, replacing any friend from an earlier
                // Show.
                state = target;

                if (target == null)
                {
                    return;
                }

                var giftList = GameData.Shop.Instance.GiftItems.Values.ToList().OrderBy(x => x.Cash).ToList();

                // For example, 4 slots and 6 gifts fill all 4 slots with the 4 cheapest gifts. 4
                // slots and 2 gifts fill only the first 2, and the other slots keep their previous
                // setup.
                int count = Mathf.Min(this.GIftUI.Length, giftList.Count);

                for (int i = 0; i < count; ++i)
                {
                    this.GIftUI[i].SetupWithTarget(giftList[i], target);
                }
            }

            public void OnGiftRequest()
            {
                // The name is read once and captured, so the question and the toast both use it.
                string fname = state.Name;

                WindowManager.Instance.OpenYesNoPopup(string.Format("{0} 님에게 선물을 요청 하시겠어요?", fname), (bool ok) =>
               {
                   if (ok == false)
                   {
                       return;
                   }

                   LogicHelper.RunSendGiftRequest(state.UID, (result) =>
                   {
                       if (result)
                       {
                           WindowManager.Instance.Toast.AddMessage(string.Format("{0} 님에게 선물을 요청했어요.", fname));
                       }
                   });
               });    
            }

            public override void Close()
            {
                base.Close();
                WindowManager.Instance.Close<GiftRequestNotifyWindow>();
            }
        }
    }
}
