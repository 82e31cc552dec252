// Stand-in for HOTween's HOTween class (Holoville.HOTween): starts tweens (To/From), kills them and tells whether
// a target is tweening. A hidden runner object, made on first use, advances every tween each frame.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	public static class HOTween
	{
		static readonly List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();
		static HOTweenRunner runner;

		public static Tweener To(object target, float duration, string propName, object endVal)
		{
			return To(target, duration, new TweenParms().Prop(propName, endVal));
		}

		public static Tweener To(object target, float duration, string propName, object endVal, bool isRelative, EaseType easeType, float delay)
		{
			return To(target, duration, new TweenParms().Prop(propName, endVal, isRelative).Ease(easeType).Delay(delay));
		}

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			Tweener tweener = new Tweener(target, duration, parms, false);
			Add(tweener);
			return tweener;
		}

		public static Tweener From(object target, float duration, string propName, object fromVal)
		{
			return From(target, duration, new TweenParms().Prop(propName, fromVal));
		}

		public static Tweener From(object target, float duration, string propName, object fromVal, bool isRelative)
		{
			return From(target, duration, new TweenParms().Prop(propName, fromVal, isRelative));
		}

		public static Tweener From(object target, float duration, TweenParms parms)
		{
			Tweener tweener = new Tweener(target, duration, parms, true);
			Add(tweener);
			return tweener;
		}

		// Kills the given tween, or every tween (and sequence) that tweens the given target. Returns how many.
		public static int Kill(object target)
		{
			int count = 0;
			foreach (ABSTweenComponent tween in tweens)
			{
				if (!tween.killed && (ReferenceEquals(tween, target) || tween.Involves(target)))
				{
					tween.Kill();
					count++;
				}
			}
			tweens.RemoveAll(t => t.killed);
			return count;
		}

		public static bool IsTweening(object target)
		{
			foreach (ABSTweenComponent tween in tweens)
			{
				if (tween.IsRunning && tween.Involves(target))
					return true;
			}
			return false;
		}

		internal static void Add(ABSTweenComponent tween)
		{
			tweens.Add(tween);
			if (runner == null)
			{
				GameObject go = new GameObject("HOTween");
				Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<HOTweenRunner>();
			}
		}

		internal static void Remove(ABSTweenComponent tween)
		{
			tweens.Remove(tween);
		}

		internal static void Update(float dt)
		{
			// Tweens started or killed by a callback during this step are seen by the next one.
			foreach (ABSTweenComponent tween in tweens.ToArray())
			{
				if (tween.Step(dt))
					tweens.Remove(tween);
			}
		}
	}

	internal class HOTweenRunner : MonoBehaviour
	{
		void Update()
		{
			HOTween.Update(Time.deltaTime);
		}
	}
}
