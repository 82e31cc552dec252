// Stand-in for the Unity engine's coroutine types: Coroutine (a running IEnumerator driven by the frame loop),
// YieldInstruction, WaitForSeconds (scaled time), WaitForEndOfFrame, WaitForFixedUpdate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;

		// What the coroutine waits for before it runs again.
		float resumeTime;
		int resumeFrame;
		Coroutine waitCoroutine;
		object waitObject;
		internal bool waitEndOfFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		// True when the coroutine may run at this point of the frame.
		internal bool Ready(bool endOfFrame)
		{
			if (done)
				return false;
			if (waitEndOfFrame)
				return endOfFrame;
			if (endOfFrame)
				return false;
			if (waitCoroutine != null)
				return waitCoroutine.done;
			if (waitObject != null)
				return IsDone(waitObject);
			return Time.frameCount >= resumeFrame && Time.time >= resumeTime;
		}

		static bool IsDone(object o)
		{
			PropertyInfo p = o.GetType().GetProperty("isDone", BindingFlags.Public | BindingFlags.Instance);
			if (p != null && p.PropertyType == typeof(bool))
				return (bool)p.GetValue(o, null);
			p = o.GetType().GetProperty("keepWaiting", BindingFlags.Public | BindingFlags.Instance);
			if (p != null && p.PropertyType == typeof(bool))
				return !(bool)p.GetValue(o, null);
			return true;
		}

		// Runs the routine up to its next yield.
		internal void Advance()
		{
			waitCoroutine = null;
			waitObject = null;
			waitEndOfFrame = false;
			resumeTime = float.NegativeInfinity;
			resumeFrame = Time.frameCount + 1;
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					done = true;
					Debug.LogException(e);
					return;
				}
				if (done)
					return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0)
						done = true;
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					stack.Push((IEnumerator)current);
					continue;
				}
				if (current is Coroutine)
				{
					Coroutine c = (Coroutine)current;
					if (c.done)
						continue;
					waitCoroutine = c;
					return;
				}
				if (current is WaitForSeconds)
				{
					resumeTime = Time.time + ((WaitForSeconds)current).seconds;
					return;
				}
				if (current is WaitForEndOfFrame)
				{
					waitEndOfFrame = true;
					return;
				}
				// A yielded WaitForFixedUpdate has no branch here, so in this stub it resumes on
				// the next frame like null; Unity resumes it after the next physics step instead.
				if (current != null && !(current is YieldInstruction) && current.GetType().GetProperty("isDone") != null)
				{
					waitObject = current;
					return;
				}
				// null or anything else: the next frame.
				return;
			}
		}
	}
}
