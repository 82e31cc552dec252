/*
 * Adds WindowManager shortcuts that open particular windows with their arguments. Most of them
 * just call Open<T>. OpenShop maps an action error to a shop tab and reuses a shop that is already
 * there. OpenTransition wraps the opening of a window in a timed fade through SwitchWindow.
 */
using ProjectN.Window;

namespace ProjectN.Window
{
    public static class WindowExtension
    {
        public static void OpenYesNoPopup(this WindowManager manager, string content, string okLabel, PopupWindow.PopupCallback callback)
        {
            OpenPopup(manager, PopupWindow.PopupTypes.YesNo, content, okLabel, callback);
        }

        /// <summary>
        /// Uses the same fixed OK label as OpenYesPopup.
        /// </summary>
        public static void OpenYesNoPopup(this WindowManager manager, string content, PopupWindow.PopupCallback callback)
        {
            OpenPopup(manager, PopupWindow.PopupTypes.YesNo, content, "확인", callback);
        }

        /// <summary>
        /// The callback may be left out; it is then passed on as null.
        /// </summary>
        public static void OpenYesPopup(this WindowManager manager, string content, PopupWindow.PopupCallback callback = null)
        {
            OpenPopup(manager, PopupWindow.PopupTypes.Yes, content, "확인", callback);
        }

        public static void OpenPopup(this WindowManager manager, PopupWindow.PopupTypes type, string content, string okLabel, PopupWindow.PopupCallback callback)
        {
            manager.Open<PopupWindow>(type, content, okLabel, callback);
        }

        public static void OpenShop(this WindowManager manager, Consts.ITEM_TYPE itemType)
        {
            manager.Open<ShopWindow>(itemType);
        }

        public static void OpenShop(this WindowManager manager, GameAction.BaseAction.ERROR_CODE error)
        {
            // The starting NONE is never used, because the default branch always reassigns it. Unknown
            // errors open the heart tab.
            Consts.ITEM_TYPE itemType = Consts.ITEM_TYPE.NONE;
            switch (error)
            {
                case GameAction.BaseAction.ERROR_CODE.NOT_ENOUGH_CASH:
                    itemType = Consts.ITEM_TYPE.CASH;
                    break;

                case GameAction.BaseAction.ERROR_CODE.NOT_ENOUGH_COIN:
                    itemType = Consts.ITEM_TYPE.COIN;
                    break;

                case GameAction.BaseAction.ERROR_CODE.NOT_ENOUGH_HEART:
                default:
                    itemType = Consts.ITEM_TYPE.HEART;
                    break;
            }

            // If Get returns a shop, only its tab changes and no open is requested.
            ShopWindow window = manager.Get<ShopWindow>();
            if (window != null)
            {
                window.SelectTab(itemType);
            }
            else
            {
                manager.Open<ShopWindow>(itemType);
            }
        }

        public static void OpenBoostShop(this WindowManager manager, Consts.ITEM_TYPE itemType, System.Action callback)
        {
            manager.Open<BoostShopWindow>(itemType, callback);
        }

        public static void OpenUnlock(this WindowManager manager, int lockId)
        {
            manager.Open<UnlockWindow>(lockId);
        }

        public static void OpenReward(this WindowManager manager, GameData.Reward reward)
        {
            manager.Open<RewardWindow>(reward);
        }

        public static void OpenReward(this WindowManager manager, Consts.ITEM_TYPE itemType, int count)
        {
            // The reward's icon comes from the item type through WindowHelper.
            manager.Open<RewardWindow>(new GameData.Reward()
            {
                ItemType = itemType,
                Count = count,
                Image = ProjectN.Helper.WindowHelper.GetRewardIcon(itemType)
            });
        }

        public static void OpenRequest(this WindowManager manager, Consts.MESSAGE_TYPE requestType)
        {
            manager.Open<RequestWindow>(requestType);
        }

        public static void OpenOverwrite(this WindowManager manager, int level, System.Action<bool> callback)
        {
            manager.Open<AskOverwriteWindow>(level, callback);
        }

        /// <summary>
        /// Returns at once; the fade runs as a coroutine on the manager.
        /// </summary>
        public static void OpenTransition<T>(this WindowManager manager) where T : Window
        {
            manager.StartCoroutine(OpenTransition(manager, typeof(T)));
        }

        public static void OpenLoading(this WindowManager manager)
        {
            manager.Open<LoadingWindow>();
        }

        public static void CloseLoading(this WindowManager manager)
        {
            manager.CloseImmediate<LoadingWindow>();
        }

        /// <summary>
        /// Fades the switch window's back in over 0.2 s, opens the target while the back is fully
        /// faded in, then fades out over 0.2 s and closes the switch window, about 0.4 s in all.
        /// The target's open is not waited on.
        /// </summary>
        private static System.Collections.IEnumerator OpenTransition(WindowManager manager, System.Type type)
        {
            SwitchWindow switchWnd = manager.OpenImmediate<SwitchWindow>();
            global::OOO.TweenAlpha(switchWnd.back, 0f, 1f, 0.2f);
            yield return new UnityEngine.WaitForSeconds(0.2f);

            manager.Open(type);
            global::OOO.TweenAlpha(switchWnd.back, 1f, 0f, 0.2f);
            yield return new UnityEngine.WaitForSeconds(0.2f);

            manager.Close<SwitchWindow>();
        }
    }
}
