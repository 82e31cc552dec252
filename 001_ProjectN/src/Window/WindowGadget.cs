/*
 * Static helpers for window layout and creation. They provide an overshooting bounce curve, place
 * top and bottom plates at the window edges, scale an object so that a 640 by 1036 area covers the
 * current window size, and create window prefabs from the Windows/ path.
 */
using ProjectN;
using UnityEngine;

namespace ProjectN.Window
{
    /**
     *  Static gadgets for windows
     */
    public class WindowGadget
    {
        /// <summary>
        /// Rises to 1.03 at 0.4, dips to 0.98, rises to 1.01 and settles at 1 at time 1, giving a
        /// small bounce.
        /// </summary>
        public static AnimationCurve BounceAnimationCurve = new AnimationCurve(new Keyframe[] { 
            new Keyframe(0f, 0f, 0f, 0f), 
            new Keyframe(0.4f, 1.03f, 0f, 0f), 
            new Keyframe(0.6f, 0.98f, 0f, 0f), 
            new Keyframe(0.8f, 1.01f, 0f, 0f), 
            new Keyframe(1f, 1f, 0f, 0f)
        });

        /**
         *  Move the top plate and bottom plate to fit the window
         */
        public static void RepositionTopBottom(Transform top, Transform bottom)
        {
            if (top != null)
            {
                top.localPosition = new Vector3(0f, WindowSize.Height / 2);
            }
            if (bottom != null)
            {
                bottom.localPosition = new Vector3(0f, -WindowSize.Height / 2);
            }
        }

        /**
         *  Fit the object on the screen
         */
        public static void FitScreen(Transform trans)
        {
            // Picks the larger of Height/1036 and Width/640, so the scaled area fills both
            // dimensions and spills over in one. Example: 720 by 1280 has a ratio of 0.5625, below
            // about 0.618, so the scaling is 1280/1036, about 1.236, and the scale is about 791 by
            // 1280.
            float adjustedRatio = (float)WindowSize.Width / (float)WindowSize.Height;
            float baseRatio = 640f / 1036f;

            float scaling = 1f;

            if (baseRatio > adjustedRatio)
            {
                scaling = (float)WindowSize.Height / 1036f;
            }
            else
            {
                scaling = (float)WindowSize.Width / 640f;
            }

            trans.localScale = new Vector3(640f, 1036f) * scaling;
        }

        public static Window Create(GameObject parent, string name)
        {
            // Renames the instance to the bare name. ShieldPull later appends its counter to this
            // name.
            Window info = global::OOO.Create<Window>("Windows/" + name, parent);
            if (info != null)
            {
                info.name = name;
            }
            return info;
        }

        public static T Create<T>(GameObject parent, string name) where T : Window
        {
            T info = global::OOO.Create<T>("Windows/" + name, parent);
            if (info != null)
            {
                info.name = name;
            }

            return info;
        }
    }
}
