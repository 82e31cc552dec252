/*
 * Queues and runs open and close requests for window types registered through SetupWindowData. It
 * keeps one current body window and an ordered stack of popups, and gives each shown window a sort
 * order by its layer. A type that was never registered is ignored. AddOpenAction and
 * AddCloseAction fill a queue that ProcessAction drains one request at a time, waiting for each
 * open or close coroutine and its tween before it takes the next. Open and Close can also be
 * called directly, which skips the queue. Any change sets hasChanged so that Update reorders the
 * HUD and the popups, and shield windows are reused from a pool held in a stack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ProjectN;
using UnityEngine;

namespace ProjectN.Window
{
    public class WindowController
    {
        /// <summary>
        /// A queued request; Args are passed on unchanged to the window's Show or Hide.
        /// </summary>
        public class WindowAction
        {
            public enum Types
            {
                Open,
                Close,
            }

            public Types Type;
            public object[] Args;
            public System.Type WindowType;

            public WindowAction(Types type, System.Type windowType, params object[] args)
            {
                Type = type;
                WindowType = windowType;
                Args = args;
            }
        }

        private WindowManager Manager;
        private WindowContainer container;

        private GameObject windowParent;

        /// <summary>
        /// The one visible body window, or null. OpenCoroutine sets it, and CloseCoroutine clears
        /// it only if it is still the window being closed.
        /// </summary>
        private Window curWindow;
        /// <summary>
        /// Open popups in opening order. The last entry is the top window and gets the highest
        /// order.
        /// </summary>
        private List<Window> popupStack;
        /// <summary>
        /// Inactive shields waiting to be reused. ShieldPull creates a new one only when this stack
        /// is empty.
        /// </summary>
        private Stack<ShieldWindow> shieldStack;

        private HUDWindow hudWindow;

        private Queue<WindowAction> ActionQueue;

        /// <summary>
        /// Set by every open and every finished close. Update clears it and reorders once, however
        /// many changes came before it.
        /// </summary>
        private bool hasChanged;

        /// <summary>
        /// ProcessAction reads this only when the queue is empty, so a reserved close waits until
        /// every queued action has run.
        /// </summary>
        private bool hasReservedClose;
        
        public WindowController(WindowManager manager, WindowContainer container, GameObject windowParent)
        {
            this.Manager = manager;
            this.windowParent = windowParent;
            this.container = container;
            this.popupStack = new List<Window>();
            this.ActionQueue = new Queue<WindowAction>();
            this.shieldStack = new Stack<ShieldWindow>();
            this.hasChanged = false;
            this.hasReservedClose = false;
            
            // Starts the action loop on the WindowManager singleton. The loop never exits.
            global::MonoSingleton<WindowManager>.Instance.StartCoroutine(ProcessAction());
        }
        
        /// <summary>
        /// Shared by all controllers. It only gives each new shield a distinct name suffix, such as
        /// ShieldWindow:1, then ShieldWindow:2.
        /// </summary>
        private static int numShield = 0;

        /// <summary>
        /// Marks the type Reserve right away, before the queued open runs. A type with no
        /// registered data is never queued. AddCloseAction, by contrast, queues any type and leaves
        /// CloseCoroutine to drop unknown ones.
        /// </summary>
        public void AddOpenAction(System.Type windowType, params object[] args)
        {
            if (container == null)
            {
                return;
            }
            WindowData data = container.GetWindowData(windowType);
            if (data != null)
            {
                data.state = WindowStates.Reserve;
                ActionQueue.Enqueue(new WindowAction(WindowAction.Types.Open, windowType, args));
            }
        }

        public void AddCloseAction(System.Type windowType, params object[] args)
        {
            ActionQueue.Enqueue(new WindowAction(WindowAction.Types.Close, windowType, args));
        }

        /// <summary>
        /// Yields on each Open or Close coroutine, so the next action starts only after the
        /// previous one and its tween are done. After an action the loop checks the queue again
        /// without yielding. It waits a frame only when it has nothing to do.
        /// </summary>
        IEnumerator ProcessAction()
        {
            while (true)
            {
                if (ActionQueue.Count > 0)
                {
                    WindowAction action = ActionQueue.Dequeue();
                    switch (action.Type)
                    {
                        case WindowAction.Types.Open:
                            yield return Open(action.WindowType, action.Args);
                            break;
                        case WindowAction.Types.Close:
                            yield return Close(action.WindowType, action.Args);
                            break;
                    }
                }
                else if (hasReservedClose)
                {
                    // Closes the last popup, or the body window when no popup is open. If neither
                    // exists, the flag is simply cleared.
                    Window topWindow = GetTopWindow();
                    if (topWindow != null)
                    {
                        topWindow.Close();
                    }
                    hasReservedClose = false;
                }
                else
                {
                    yield return null;
                }
            }
        } 

        /**
         *  Relocate the window position depending on its types
         *  
         *  Body: base window
         *  Element: exist on body window (same scene)
         *  Popup: exist as popup
         *  HUD: in game hud
         */
        public void Update()
        {
            // Needs an outside caller every frame. The HUD follows the current body window's
            // HUDVisible; with no body window open, the HUD is left as it was.
            if (hasChanged)
            {
                hasChanged = false;

                WindowData data = GetWindowData(curWindow);
                if (data != null)
                {
                    RelocateHUDWindow(data.HUDVisible);
                }

                RelocatePopupWindow();
            }
        }

        public void SetupPopupWindowData<T>(bool instant) where T : Window
        {
            SetupWindowData<T>(instant, LayerType.Popup, ShieldType.Shield, TweenType.Slide, false, false);
        }

        public void SetupBodyWindowData<T>(bool instant, bool HUDVisible) where T : Window
        {
            SetupWindowData<T>(instant, LayerType.Body, ShieldType.None, TweenType.None, HUDVisible, false);
        }

        /**
         *  Setup the window container with window type
         */
        public void SetupWindowData<T>(bool instant, LayerType layerType, ShieldType shieldType,
                                       TweenType tweenType, bool HUDVisible, bool isSingle) where T : Window
        {
            // Uses the first instance of T already under windowParent, inactive ones included. A
            // prefab is created here only when none is found and the window is not instant.
            // Instant windows are created later, in OpenCoroutine.
            Window[] windows = windowParent.GetComponentsInChildren<T>(true);
            Window window = windows.Length > 0 ? windows[0] : null;
            string name = typeof(T).Name;
            if (window == null && !instant)
            {
                /* 인스턴트가 아닌경우 미리 생성함 */
                window = WindowGadget.Create(this.windowParent, name);
            }

            if (window != null)
            {
                window.Init();
            }

            window.Active(false);
            WindowData data = new WindowData(name, instant, layerType, shieldType, tweenType, window, HUDVisible, isSingle);

            if (container != null)
            {
                container.AddWindowData(typeof(T), data);
            }
        }

        /**
         *  Open window with type
         */
        public Coroutine Open(System.Type type, params System.Object[] args)
        {
            // The coroutine's steps up to its first yield run before Open returns. A caller can
            // yield on the returned Coroutine to wait for the show tween.
            return Manager.StartCoroutine(OpenCoroutine(type, args));
        }

        /**
         *  Dont use on original script. Please use 'WindowManager.Open<T>()' instead.
         */
        IEnumerator OpenCoroutine(System.Type type, params System.Object[] args)
        {
            if (container == null)
            {
                yield break;
            }
			WindowData data = container.GetWindowData(type);
            if (data == null)
            {
                yield break;
            }

            /* 체크 리스트 */
            /* popup, body, float 가 아닌경우 */
            if (!(data.layerType == LayerType.Popup ||
                data.layerType == LayerType.Body ||
                data.layerType == LayerType.Float))
            {
                yield break;
            }

            /* 하나만 올려야되는 창일 경우 윈도우 카운팅 */
            if (data.isSingle)
            {
                // Example: a second open makes numOpened 2 and stops here. The window then needs
                // two closes before CloseCoroutine hides it.
                ++data.numOpened;
                
                /* 한개 이상 올라있으면 금지 */
                if (data.numOpened != 1)
                {
                    yield break;
                }
            }

            /* 비활성화 상태는 Instant이면 생성료, 생성 */
            if (data.instant && data.window == null)
            {
                // An instant window gets its Init here, on first open, because SetupWindowData had
                // no instance to call it on.
                data.window = WindowGadget.Create(windowParent, data.name);
                data.window.Init();
            }
            
            /* 미리 인스턴트 생성하기 때문에... */
            Window window = data.window;
            if (window == null)
            {
                yield break;
            }

            /* 트리거와 상관없는 인터페이스 이벤트/레이아웃 등 정의 */
            switch (data.layerType)
            {
                /* 바디 윈도우는 스카이 블루 상점 등의 실제 객체가 붙어있는 윈도우를 말함 */
                case LayerType.Body:
                    // Only one body window is shown at a time. The old one's close starts as its
                    // own coroutine and is not awaited, so its hide tween overlaps this open.
                    // Reopening the current body window closes nothing.
                    if (curWindow && curWindow != window)
                    {
                        Close(curWindow.GetType());
                    }

                    curWindow = window;
                    break;

                /* 팝업 */
                case LayerType.Popup:
                    // A popup that is already in the stack keeps its place, so reopening it does
                    // not bring it to the top.
                    if (popupStack.IndexOf(window) == -1)
                    {
                        popupStack.Add(window);
                    }
                    break;
            }

            // A popup's order comes from the count after it was added. With one popup already
            // open, the new one gets 5 + 5 * 2 = 15 and its shield gets 14.
            int order = CalcLayerOrder(data.layerType);
            window.Active(true);
            window.Order = order;
            window.Show(args);

            if (data.shieldType != ShieldType.None)
            {
                // A window opened again before its close has finished keeps the shield it holds.
                if (window.shield == null)
                {
                    window.shield = ShieldPull();
                }
                // One below the window, so the shield lies between this window and everything
                // beneath it.
                window.shield.Order = order - 1;
                window.shield.ShowShield(data.shieldType, data.tweenType);
            }

            // The window is marked open and reordered before its tween ends. The wait below only
            // makes callers that yield on Open, including the action queue, resume after the
            // tween.
            hasChanged = true;
            data.state = WindowStates.Open;

            float tweenTime_s = WindowTweener.Show(window, data.tweenType);
            if(tweenTime_s > 0)
                yield return new WaitForSeconds(tweenTime_s);
        }

        /**
         *  Close window with type
         */
        public Coroutine Close(System.Type type, params System.Object[] args)
        {
            // As with Open, the steps before the hide tween's wait run at once, during this call.
            return Manager.StartCoroutine(CloseCoroutine(type, args));
        }

        /**
         *  Dont use on original script. Please use 'WindowManager.Close<T>()' instead.
         */
        IEnumerator CloseCoroutine(System.Type type, params System.Object[] args)
        {
            if (container == null)
            {
                yield break;
            }
			WindowData data = container.GetWindowData(type);
            if (data == null)
            {
                yield break;
            }

            /* 하나만 열어둬도 되는 윈도우일 경우 닫기 횟수로만 체크 */
            if (data.isSingle)
            {
                // For single windows each close undoes one open. Only the close that brings the
                // count back to 0 goes on to hide the window.
                --data.numOpened;
                
                /* 0 이 아닐경우 윈도우를 닫지 않음 */
                if (data.numOpened != 0)
                {
                    yield break;
                }
            }

            /* 레이어 체크, 팝업, 바디, 플로트 레이어만 가능 */
            if (data.layerType != LayerType.Popup &&
                data.layerType != LayerType.Body &&
                data.layerType != LayerType.Float)
            {
                yield break;
            }

            Window window = data.window;
            if (window == null)
            {
                yield break;
            }

            switch (data.layerType)
            {
                case LayerType.Body:
                    // If a newer body open has already replaced curWindow, it is left as it is.
                    if (curWindow == window)
                    {
                        curWindow = null;
                    }
                    break;

                case LayerType.Popup:
                    popupStack.Remove(window);
                    break;
            }

            // Hide and the shield's hide start before the wait. Teardown happens only after the
            // tween.
            window.Hide(args);
            ShieldWindow shield = window.shield;
            if (shield != null)
            {
                shield.HideShield(data.shieldType, data.tweenType);
            }

            float tweenTime_s = WindowTweener.Hide(window, data.tweenType);
            if(tweenTime_s > 0)
                yield return new WaitForSeconds(tweenTime_s);

            // Skips the teardown if another open arrived while the hide tween was running: a
            // single window counts it, any other popup is back in the stack.
            if ((data.isSingle && data.numOpened != 0) || popupStack.Contains(window))
            {
                yield break;
            }
            
            /* 상황에 따라 인스턴스 파괴 혹은 캐싱 */
            if (data.instant)
            {
                GameObject.Destroy(data.window.gameObject);
                data.window = null;
            }
            else
            {
                window.Active(false);
            }

            // The shield goes back to the pool only after teardown. Clearing window.shield makes
            // the next open pull one from the pool again.
            if (shield)
            {
                ShieldPush(shield);
                window.shield = null;
            }
            hasChanged = true;
            data.state = WindowStates.Close;
        }

        /**
         *  Toggle window
         */
        public void Toggle(System.Type type)
        {
            if (container == null)
            {
                return;
            }
            Window window = container.GetWindow(type);
            // Treats an active window as open, so a window still active during its hide tween
            // counts as open and gets closed again. This call starts Open or Close directly rather
            // than through the queue.
            bool opened = (window != null) ? window.gameObject.activeInHierarchy : false;

            if (opened)
            {
                Close(type);
            }
            else
            {
                Open(type);
            }
        }
        
        /**
         *  팝업 인터페이스 close all
         */
        public void CloseAll()
        {
            Window window = null;
            // Relies on each Close removing its window from popupStack or curWindow before Close
            // returns. Popups close from the top down, and the body window goes last.
            while ((window = GetTopWindow()) != null)
            {
                Close(window.GetType());
            }
        }

        /**
         *  hack: 게임 시작시 윈도우가 늦게 뜨기 때문에 플래그 처리함
         */
        public void ReserveClose()
        {
            hasReservedClose = true;
        }

        /**
         *  Get body window or popup window corresponded with type
         */
        public Window GetWindow(System.Type type)
        {
            return container.GetWindow(type);
        }
        
        /// <summary>
        /// Popups always outrank the body window, which matches their higher orders.
        /// </summary>
        public Window GetTopWindow()
        {
            if (popupStack != null && popupStack.Count > 0)
            {
                return popupStack[popupStack.Count - 1];
            }
            else if (curWindow != null)
            {
                return curWindow;
            }
            return null;
        }

        public WindowData GetTopWindowData()
        {
            return GetWindowData(GetTopWindow());
        }

        public WindowData GetWindowData(Window window) 
        {
            if (window == null)
            {
                return null;
            }

            return container.GetWindowData(window.GetType());
        }
        
        public WindowData GetWindowData(System.Type windowType) 
        {
            return container.GetWindowData(windowType);
        }

        public ShieldWindow ShieldPull()
        {
            // A newly created shield is pushed and then popped straight back, so both paths return
            // an activated shield taken from the pool.
            if (this.shieldStack.Count == 0)
            {
                ShieldWindow shield = WindowGadget.Create<ShieldWindow>(this.windowParent, typeof(ShieldWindow).Name);
             
                shield.name = shield.name + ":" + (++numShield);
                shieldStack.Push(shield);
            }

            ShieldWindow ret = shieldStack.Pop();

            ret.Active(true);
            return ret;
        }
        public void ShieldPush(ShieldWindow shield)
        {
            shield.Active(false);
            shieldStack.Push(shield);
        }
        
        /**
         *  Relocate the position and depth of popup window data
         */
        public void RelocatePopupWindow()
        {
            // Renumbers the popups by their place in the stack. Example: after the middle one of
            // three popups at 10, 15 and 20 closes, the other two move to 10 and 15, with shields
            // at 9 and 14.
            int idx = 0;
            foreach (Window window in popupStack)
            {
                int order = CalcPopupLayerOrder(++idx);
                window.Order = order;
                if(window.shield != null)
                    window.shield.Order = order - 1;

                
            }
        }

        /**
         *  Relocate the HUD window container
         */
        public void RelocateHUDWindow(bool HUDVisible)
        {
            if (hudWindow == null)
            {
                // Finds the HUD on first use and keeps it for later calls.
                hudWindow = container.GetWindow(typeof(HUDWindow)).GetComponent<HUDWindow>();
            }

            if (hudWindow == null)
            {
                return;
            }

            // Shows or hides the HUD by the current body window's flag. Its order of 4 sits above
            // body windows at 2 and below the first popup at 10.
            NGUITools.SetActive(hudWindow.gameObject, HUDVisible);
            hudWindow.Order = CalcLayerOrder(LayerType.HUD);
        }

        /**
         *  Calculate the layer order depending on the type
         */
        protected int CalcLayerOrder(LayerType type)
        {
            // Layers stack as Body 2, HUD 4, Popup 10, 15, 20 and so on, then Float 10000. Any
            // other layer gets 0.
            int order = 0;

            switch (type)
            {
                case LayerType.Body:
                    order = 2;
                    break;
                case LayerType.HUD:
                    order = 4;
                    break;
                case LayerType.Popup:
                    order = CalcPopupLayerOrder(popupStack.Count);
                    break;
                case LayerType.Float:
                    order = 10000;
                    break;
            }
            return order;
        }

        /**
         *  Calculate the popup layer order with 'index'
         */
        protected int CalcPopupLayerOrder(int idx)
        {
            // Index 1 gives 10 and index 2 gives 15. The gap of 5 leaves room for each shield at
            // order - 1.
            return (5 + 5 * idx);
        }
    }
}
