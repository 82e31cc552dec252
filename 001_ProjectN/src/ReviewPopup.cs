/*
 * Asks the player to review the app. If LogicHelper allows a review, it opens the review page and,
 * one second later, a thank-you popup whose confirmation closes this window; otherwise it only
 * closes.
 */
using UnityEngine;
using ProjectN.Helper;
using ProjectN.GameData;

namespace ProjectN
{
    namespace Window
    {
        public class ReviewPopup : Window
        {
            public void OnReviewButtonClick()
            {
                if (LogicHelper.CanWriteReview())
                {
                    // 해당 앱 리뷰 페이지 이동
                    LogicHelper.AppReview();

                    // 호출되지 않는 경우가 있음.
                    // 그래서 delayedcall로 삽입
                    Invoke("openThanksPopup", 1f);
                }
                else
                {
                    Close();
                }
            }

            // method for delayed call, invoke
            private void openThanksPopup()
            {
                // Reached only through Invoke by method name, so renaming this method breaks the
                // delayed call without a compile error.
                WindowManager.Instance.OpenYesPopup("감사의 마음으로 [BAFF00]10다이아[-]를 드려요!", (bool result) =>
                {
                    Close();
                });
            }

            public void OnRejectButtonClick()
            {
                Close();
            }
        }
    }
}
