/*
 * Offers to continue a failed stage for a price. Show takes the StageState and a fail reason,
 * picks the title, icon and bonus text for that reason, and shows only the ContinueByGem option.
 * Both purchase handlers check numContinue against maxContinue and then buy the SKU for the next
 * continue. On success, OnContinueCallback counts the continue, sends StageContinueClicked through
 * the window event queue, reports the continue to Tracker and closes the window.
 */
using Galnovik.Billing;
using ProjectN.Game;
using ProjectN.GameData;
using ProjectN.Helper;
using ProjectN.State;
using UnityEngine;
using Galnovik;

namespace ProjectN.Window
{
    public class GameAskContinueWindow : Window
    {
        public OUILabel     TitleLbl;        
        public UILabel      RemainCashLbl;
        public OUILabel     ContentLbl;
        public UILabel      RewardLbl;
        public UILabel      PriceLbl;
        public OUILabel     CashPriceLbl;
        public UISprite     IconSpr;        
        public GameObject   ContinueByCash;
        public GameObject   ContinueByGem;

        protected StageState State;

        public override void Show(params object[] args)
        {
            base.Show(args);

            StageState state = (StageState)args[0];
            // The reason arrives boxed and is unboxed as int before the enum cast; any reason
            // other than Bomb or Time falls through to the extra-moves text.
            StageLogic.FailReasons reason = (StageLogic.FailReasons)(int)args[1];
            this.State = state;
            switch (reason)
            {
                case StageLogic.FailReasons.Bomb:
                    OOO.Set(TitleLbl, "폭탄 제한 시간 추가");
                    OOO.Set(IconSpr, "icon_time");
                    OOO.Set(RewardLbl, "+5");
                    OOO.Set(ContentLbl, "모든 폭탄의 제한 시간을 5회 추가하여\n게임을 계속할 수 있어요!");
                    break;
                case StageLogic.FailReasons.Time:
                    OOO.Set(TitleLbl, "제한 시간 10초 추가");
                    OOO.Set(IconSpr, "icon_time");
                    OOO.Set(RewardLbl, "+10");
                    OOO.Set(ContentLbl, "제한 시간을 10초 추가하여\n게임을 계속할 수 있어요!");
                    break;
                default:
                    OOO.Set(TitleLbl, "이동 횟수 5회 추가");
                    OOO.Set(IconSpr, "icon_move");
                    OOO.Set(RewardLbl, "+5");
                    OOO.Set(ContentLbl, "이동 횟수를 5만큼 추가하여\n게임을 계속할 수 있어요!");
                    break;
            }

            // Only the ContinueByGem panel is shown; ContinueByCash is hidden and its store price
            // is not looked up.
            SetupByCash(false);
            SetupByGem(true);
        }

        private void SetupByGem(bool enable)
        {
            OOO.Active(ContinueByGem, enable);

            if (enable)
            {
                UserState userState = SessionManager.Session.UserState;
                OOO.Set(RemainCashLbl, L10n._("보유: {0}", userState.Cash));

                string sku = GetContinueSKU(this.State);
                // The price is the ConsumeCount of the shop entry for the next continue's SKU,
                // shown next to the user's Cash balance.
                int price = Shop.Instance.GetInfo(sku).ConsumeCount;
                OOO.Set(PriceLbl, price);
            }
        }

        private void SetupByCash(bool enable)
        {
            OOO.Active(ContinueByCash, enable);

            if (enable)
            {
                string price = InAppBilling.GetPrice(GetContinueSKU(this.State));
                OOO.Set(CashPriceLbl, L10n._("계속하기:0", price));
            }
        }

        public void OnContinueByGem()
        {
            if (!CanContinue(this.State))
            {
                return;
            }

            LogicHelper.BuyItem(GetContinueSKU(this.State), OnContinueCallback);
        }

        public void OnContinueByCash()
        {
            if (!CanContinue(this.State))
            {
                return;
            }

            LogicHelper.BuyProduct(GetContinueSKU(this.State), false, OnContinueCallback);
        }        

        private void OnContinueCallback(bool result)
        {
            // A false result leaves the window open and numContinue unchanged.
            if (!result)
            {
                return;
            }

            // Incremented before the trigger and the tracker so both see the new count, and so the
            // next SKU moves on by one.
            State.numContinue++;
            WindowManager.Instance.EventQueue.SendTrigger(WindowManager.WindowTrigger.StageContinueClicked);
            
            Tracker.GameContinue(State);

            base.Close();
        }

        private bool CanContinue(StageState state)
        {
            // Continues are allowed while numContinue is below maxContinue: with maxContinue 2,
            // the first two continues pass and a third is refused.
            return state.numContinue < state.maxContinue;
        }

        private string GetContinueSKU(StageState state)
        {
            // SKUs are numbered from 1: with numContinue 0 the first continue buys continue_1, and
            // the next one buys continue_2.
            return "continue_" + (State.numContinue + 1);
        }
    }
}
