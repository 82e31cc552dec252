/*
 * Shows short toast notices that slide in from the top of the screen and leave on their own.
 * ToastWindow.Show takes a ToastData from args[0], sets the text and an icon chosen by icon type,
 * and queues two tweens: one slides in, the other slides back out after a delay and closes the
 * window. ToastModule holds a queue of ToastData. Its constructor starts a coroutine on the
 * WindowManager that dequeues one toast at a time and passes it to
 * Manager.waitForOpenCloseWindow<ToastWindow>. The Add methods only enqueue, so callers never open
 * the window directly.
 */
namespace ProjectN.Window
{
    #region ExternalNamespaces
    using Holoville.HOTween;
    using UnityEngine;

    using ProjectN.Window.Module;
    #endregion

    public class ToastWindow : Window
    {
        #region Variables
        private const float TopPadding = 10.0f;
        public UILabel MessageLabel;
        public UISprite IconSprite;
        public UISprite FrameSprite;
        #endregion

        #region Override 
        public override void Show(params object[] args)
        {
            base.Show();

            // args[0] must be a ToastData; any other value makes the cast fail.
            ToastData data = (ToastData)args[0];
            
            OOO.Set(this.MessageLabel, data.message);
            OOO.Set(this.IconSprite, GetToastIcon(data.iconType));

            int h = FrameSprite.height;
            
            //y축 + height/2  > Screen
            var start = new Vector3(0, WindowSize.Height / 2.0f + (float)h / 2.0f, 0);
            // Start puts the frame just beyond the top edge and end puts it fully inside with
            // TopPadding. With a height of 1280 and a frame of 100, start is y 690 and end is y
            // 580.
            var end = new Vector3(0, WindowSize.Height / 2.0f - (float)h / 2.0f - TopPadding, 0);

            Transform t = this.transform;
            t.localPosition = start;
            HOTween.To(t, 0.8f, new TweenParms().Prop("localPosition", end).Ease(EaseType.EaseOutBack));
            // Both tweens are created at once. The 2.0 s delay lets the 0.8 s slide-in finish and
            // the toast rest on screen before it slides back out over 0.3 s and Close runs.
            HOTween.To(t, 0.3f, new TweenParms().Prop("localPosition", start).Delay(2.0f).OnComplete(Close));
        }
        #endregion

        #region Private Methods
        private static string GetToastIcon(ToastData.IconType type)
        {
            string icon = string.Empty;

            switch (type)
            {
                case ToastData.IconType.Unlock:            
                    icon = "toast_unlock";
                    break;

                case ToastData.IconType.Heart:
                    icon = "toast_heart";
                    break;

                case ToastData.IconType.Gift:
                    icon = "toast_gift";
                    break;
                // Any other icon type, including the default, falls back to the plain message
                // icon.
                default:
                    icon = "toast_message";
                    break;
            }
            return icon;
        }
        #endregion
    }
}
namespace ProjectN.Window.Module
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class ToastModule
    {
        #region Variables
        protected WindowManager Manager;
        protected WindowController Controller;
        protected Queue<ToastData> ToastQueue;
        #endregion

        #region Constructors
        /// <summary>
        /// The coroutine starts as soon as the module is constructed, so toasts queued at any later
        /// time are picked up without a further call.
        /// </summary>
        public ToastModule(WindowManager manager, WindowController controller)
        {
            this.Manager = manager;
            this.Controller = controller;

            ToastQueue = new Queue<ToastData>();
            Manager.StartCoroutine(ToastProcess());
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Toast를 보여준다.
        /// </summary>
        public void ShowToast(ToastData toast)
        {
            this.ToastQueue.Enqueue(toast);
        }

        /// <summary>
        /// string의 내용을 해당 아이콘으로 Toast에 출력하기 
        /// </summary>
        /// <param name="text">출력하고자 하는 메시지</param>
        public void Add(string text)
        {
            // Leaves iconType at its default, so this overload and AddMessage produce the same
            // toast.
            ToastData data = new ToastData();
            data.message = text;
            ToastQueue.Enqueue(data);
        }

        /// <summary>
        /// string의 내용을 해당 아이콘으로 Toast에 출력하기 (iconType = message : 별칭있음)
        /// </summary>
        /// <param name="iconType">message = ToastData.IconType.Default</param>
        /// <param name="text">출력하고자 하는 메시지</param>
        public void Add(ToastData.IconType iconType, string text)
        {
            ToastData data = new ToastData();
            data.iconType = iconType;
            data.message = text;
            ToastQueue.Enqueue(data);
        }

        /// <summary>
        /// string의 내용을 해당 아이콘으로 Toast에 출력하기 (iconType = message)
        /// </summary>
        /// <param name="text">출력하고자 하는 메시지</param>
        public void AddMessage(string text)
        {
            ToastData data = new ToastData();
            data.message = text;
            ToastQueue.Enqueue(data);
        }

        /// <summary>
        /// string의 내용을 해당 아이콘으로 Toast에 출력하기 (iconType = unlock)
        /// </summary>
        /// <param name="text">출력하고자 하는 메시지</param>
        public void AddUnlock(string text)
        {
            ToastData data = new ToastData();
            data.iconType = ToastData.IconType.Unlock;
            data.message = text;
            ToastQueue.Enqueue(data);
        }

        /// <summary>
        /// string의 내용을 해당 아이콘으로 Toast에 출력하기 (iconType = gift)
        /// </summary>
        /// <param name="text">출력하고자 하는 메시지</param>
        public void AddGift(string text)
        {
            ToastData data = new ToastData();
            data.iconType = ToastData.IconType.Gift;
            data.message = text;
            ToastQueue.Enqueue(data);
        }
        
        /// <summary>
        /// string의 내용을 해당 아이콘으로 Toast에 출력하기 (iconType = heart)
        /// </summary>
        /// <param name="text">출력하고자 하는 메시지</param>
        public void AddHeart(string text)
        {
            ToastData data = new ToastData();
            data.iconType = ToastData.IconType.Heart;            
            data.message = text;
            ToastQueue.Enqueue(data);
        }
        #endregion

        #region Coroutine
        private IEnumerator ToastProcess()
        {
            while(true)
            {
                if (ToastQueue.Count > 0)
                {
                    // Dequeues only one toast per pass and yields on the manager's enumerator, so
                    // the next toast waits until that yield resumes.
                    yield return Manager.waitForOpenCloseWindow<ToastWindow>(1.0f, ToastQueue.Dequeue());
                }
                // Waits a frame between checks, so an empty queue costs one check per frame.
                yield return null;
            }
        }
        #endregion
    }
}
