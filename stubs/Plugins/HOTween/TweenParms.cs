// Stand-in for HOTween's TweenParms and SequenceParms (Holoville.HOTween): the chained settings of a tween or a
// sequence (properties to tween, ease, delay, loops, callbacks).
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal class PropData
		{
			public string name;
			public object value;
			public bool relative;
		}

		internal readonly List<PropData> props = new List<PropData>();
		internal EaseType easeType = EaseType.EaseOutQuad;
		internal float overshoot = Easing.DefaultOvershoot;
		float delay;
		int loops = 1;
		LoopType loopType = LoopType.Restart;
		TweenDelegate.TweenCallback onUpdate;
		TweenDelegate.TweenCallback onComplete;
		GameObject onCompleteTarget;
		string onCompleteMethod;
		object onCompleteArg;

		public TweenParms Prop(string propName, object endVal)
		{
			return Prop(propName, endVal, false);
		}

		public TweenParms Prop(string propName, object endVal, bool isRelative)
		{
			props.Add(new PropData { name = propName, value = endVal, relative = isRelative });
			return this;
		}

		public TweenParms Ease(EaseType easeType)
		{
			return Ease(easeType, Easing.DefaultOvershoot);
		}

		/// <summary>
		/// In this stub the value only shapes the Back eases, since EaseType has no Elastic eases,
		/// where HOTween uses it as the amplitude.
		/// </summary>
		public TweenParms Ease(EaseType easeType, float overshootOrAmplitude)
		{
			this.easeType = easeType;
			overshoot = overshootOrAmplitude;
			return this;
		}

		public TweenParms Delay(float delay)
		{
			this.delay = delay;
			return this;
		}

		// loops < 0 repeats forever.
		public TweenParms Loops(int loops, LoopType loopType)
		{
			this.loops = loops;
			this.loopType = loopType;
			return this;
		}

		public TweenParms OnUpdate(TweenDelegate.TweenCallback function)
		{
			onUpdate = function;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback function)
		{
			onComplete = function;
			return this;
		}

		// On completion sends the message `methodName` with `value` to the game object.
		public TweenParms OnComplete(GameObject sendMessageTarget, string methodName, object value)
		{
			onCompleteTarget = sendMessageTarget;
			onCompleteMethod = methodName;
			onCompleteArg = value;
			return this;
		}

		internal void ApplyTo(ABSTweenComponent tween)
		{
			tween.delay = delay;
			tween.loops = loops;
			tween.loopType = loopType;
			tween.onUpdate = onUpdate;
			tween.onComplete = onComplete;
			tween.onCompleteTarget = onCompleteTarget;
			tween.onCompleteMethod = onCompleteMethod;
			tween.onCompleteArg = onCompleteArg;
		}
	}

	public class SequenceParms
	{
		int loops = 1;
		LoopType loopType = LoopType.Restart;
		TweenDelegate.TweenCallback onComplete;

		// loops < 0 repeats forever.
		public SequenceParms Loops(int loops)
		{
			this.loops = loops;
			return this;
		}

		public SequenceParms Loops(int loops, LoopType loopType)
		{
			this.loops = loops;
			this.loopType = loopType;
			return this;
		}

		public SequenceParms OnComplete(TweenDelegate.TweenCallback function)
		{
			onComplete = function;
			return this;
		}

		internal void ApplyTo(ABSTweenComponent tween)
		{
			tween.loops = loops;
			tween.loopType = loopType;
			tween.onComplete = onComplete;
		}
	}
}
