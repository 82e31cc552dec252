// Stand-in for HOTween's IHOTweenComponent and ABSTweenComponent (Holoville.HOTween): what a Tweener and a Sequence
// share: duration, delay, loops, play/pause/kill, completion and the callbacks (OnUpdate, OnComplete).
using System;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	// What a Sequence takes as a part: a Tweener or another Sequence.
	public interface IHOTweenComponent
	{
	}

	public abstract class ABSTweenComponent : IHOTweenComponent
	{
		internal float duration;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;

		internal TweenDelegate.TweenCallback onUpdate;
		internal TweenDelegate.TweenCallback onComplete;
		internal GameObject onCompleteTarget;
		internal string onCompleteMethod;
		internal object onCompleteArg;

		internal float elapsed;
		internal bool started;
		internal bool killed;

		bool complete;
		bool paused;
		int lastLoop = -1;

		public bool isComplete
		{
			get { return complete; }
		}

		public void Play()
		{
			paused = false;
		}

		public void Pause()
		{
			paused = true;
		}

		public void Kill()
		{
			killed = true;
		}

		// Whole length: delay and every loop (infinite when it loops forever).
		internal float FullDuration
		{
			get { return loops < 0 && duration > 0f ? float.PositiveInfinity : delay + duration * Math.Max(loops, 1); }
		}

		internal bool IsRunning
		{
			get { return !killed && !paused && !complete; }
		}

		// Advances a stand-alone tween by dt; true when it is done and can be dropped.
		internal bool Step(float dt)
		{
			if (killed)
				return true;
			if (paused || complete)
				return complete;
			if (HasDeadTarget())
			{
				killed = true;
				return true;
			}
			GoTo(elapsed + dt);
			return complete || killed;
		}

		// Puts the tween at `time` seconds from its start (delay included).
		internal void GoTo(float time)
		{
			elapsed = time;
			if (!started)
			{
				if (time < delay)
					return;
				started = true;
				Startup();
			}

			float t = Math.Max(0f, time - delay);
			bool done;
			int loop;
			float local;
			if (duration <= 0f)
			{
				done = true;
				loop = 0;
				local = 0f;
			}
			else if (loops >= 0 && t >= duration * Math.Max(loops, 1))
			{
				done = true;
				loop = Math.Max(loops, 1) - 1;
				local = duration;
			}
			else
			{
				done = false;
				loop = (int)(t / duration);
				local = t - loop * duration;
			}

			// Crossing into another loop first finishes the loop that was left.
			if (lastLoop >= 0 && loop != lastLoop && duration > 0f)
			{
				bool forward = loop > lastLoop;
				Render(Backward(lastLoop) == forward ? 0f : duration);
			}
			lastLoop = loop;

			if (Backward(loop))
				local = duration - local;
			Render(local);

			if (onUpdate != null)
				onUpdate();

			if (done && !complete)
			{
				complete = true;
				if (onComplete != null)
					onComplete();
				if (onCompleteTarget != null && onCompleteMethod != null)
					onCompleteTarget.SendMessage(onCompleteMethod, onCompleteArg);
			}
			else if (!done)
			{
				complete = false;
			}
		}

		bool Backward(int loop)
		{
			return loopType == LoopType.Yoyo && loop % 2 == 1;
		}

		internal virtual void Startup()
		{
		}

		// Shows the state at `local` seconds into one loop (0..duration).
		internal abstract void Render(float local);

		internal abstract bool HasDeadTarget();

		internal abstract bool Involves(object target);
	}
}
