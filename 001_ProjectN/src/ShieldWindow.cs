/*
 * A full-screen layer made of Blocker, active for every ShieldType except None, and Black, active
 * only for Shield, whose alpha can fade in and out. Awake sizes both to the window size plus 4 in
 * each dimension. Close is empty, so closing leaves the layer as it is; its state changes only
 * through Setup, ShowShield and HideShield.
 */
using UnityEngine;

namespace ProjectN
{
    namespace Window
    {
        public class ShieldWindow : Window
        {
            public UIWidget Blocker;
            public UISprite Black;

            protected override void Awake()
            {
                base.Awake();

                // For example, a 1280×720 window gives 1284×724.
                OOO.Dimension(Black, WindowSize.Width + 4, WindowSize.Height + 4);
                OOO.Dimension(Blocker, WindowSize.Width + 4, WindowSize.Height + 4);
            }

            public override void Close()
            {

            }


            public void Setup(ShieldType type, TweenType tween)
            {
                OOO.Active(Blocker, type != ShieldType.None);
                OOO.Active(Black, type == ShieldType.Shield);
            }

            public void ShowShield(ShieldType type, TweenType tween)
            {
                OOO.Active(Blocker, type != ShieldType.None);
                OOO.Active(Black, type == ShieldType.Shield);

                // Black fades from 0 to 1 over tweenTime_s only for Shield with a tween. Otherwise
                // it is just switched on or off.
                if (type == ShieldType.Shield && tween != TweenType.None)
                {
                    OOO.TweenAlpha(Black, 0f, 1f, tweenTime_s);
                }
            }

            public void HideShield(ShieldType type, TweenType tween)
            {
                // Only fades Black's alpha from 1 to 0 and leaves the active state of Blocker and
                // Black unchanged.
                if (type == ShieldType.Shield && tween != TweenType.None)
                {
                    OOO.TweenAlpha(Black, 1f, 0f, tweenTime_s);
                }
            }
        }
    }
}
