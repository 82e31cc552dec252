/*
 * Base class for every game window, built on an NGUI panel. Awake caches all child UIPanels so
 * that Order and Alpha can set depth and alpha on each of them. Show prepares paused scale-up
 * tweens for tweenObjs, and TweenFin plays and clears them, so TweenFin must follow Show. Close
 * asks WindowManager to close the window by its runtime type.
 */
namespace ProjectN.Window
{
    #region ExternalNamespaces
    using System.Collections.Generic;
    using UnityEngine;

    using Holoville.HOTween;
    #endregion

    [RequireComponent(typeof(UIPanel))]
    public class Window : MonoBehaviour
    {
        #region Variables
        protected const float tweenTime_s = 0.4f;

        protected UIPanel[] mPanels;
        protected int order;
        protected float alpha = 1.0f;

        [HideInInspector][System.NonSerialized]
        public ShieldWindow shield;

        public GameObject[] tweenObjs;

        protected List<Tweener> tweenList
            = new List<Tweener>();
        #endregion

        #region Override Methods
        protected virtual void Awake()
        {
            // Includes inactive children. Order and Alpha use this array, so they rely on Awake
            // having run.
            this.mPanels = GetComponentsInChildren<UIPanel>(true);
        }

        public virtual void Init()
        {
        }

        public virtual void Show(params object[] args)
        {
            Tweener tween = null;
			int i = 0;

            foreach(var tweenObj in tweenObjs)
            {
                tweenObj.transform.localScale = Vector3.zero;
                // Each object grows from zero scale, with its start delayed 0.1 s per position;
                // the third object waits 0.2 s.
                tween = HOTween.To(tweenObj.transform, tweenTime_s, "localScale", Vector3.one, false, EaseType.EaseOutBack, 0.1f * i);
                // Stays paused until TweenFin. Each Show adds to tweenList, and only TweenFin
                // clears it.
                tween.Pause();
                this.tweenList.Add(tween);
                i++;
			}
        }

        public virtual void TweenFin()
        {
            if (this.tweenList != null)
            {
                this.tweenList.ForEach(t => t.Play());
                this.tweenList.Clear();
            }
        }

        public virtual void Hide(params object[] args)
        {
        }

        public virtual void Close()
        {
			MonoSingleton<WindowManager>.Instance.Close(this.GetType());
        }
        #endregion

        #region Properties
        public int Order
        {
            get
            {
                return this.order;
            }
            set
            {
                this.order = value;
                for (int i = 0; i < this.mPanels.Length; i++)
                {
                    // Panels get consecutive depths from the order, so Order 10 with three panels
                    // gives depths 10, 11 and 12.
                    this.mPanels[i].depth = value + i;
                }
            }
        }

        public float Alpha
        {
            get
            {
                return this.alpha;
            }
            set
            {
                alpha = value;
                foreach (UIPanel panel in this.mPanels)
                {
                    panel.alpha = value;
                }
            }
        }
        #endregion
    }
}
