// Replacement for NGUI's EventDelegate (NGUI plug-in): a callback kept in a widget's event list (onClick, onChange...),
// made from a delegate or from a target script and the name of one of its methods; Execute runs a whole list.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	// The target + method name form, as a prefab's inspector wiring stores it.
	public MonoBehaviour target;
	public string methodName;
	public bool oneShot;

	Callback mCallback;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		this.mCallback = call;
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public bool isValid
	{
		get
		{
			return this.mCallback != null || (this.target != null && !string.IsNullOrEmpty(this.methodName));
		}
	}

	public bool Execute()
	{
		if (this.mCallback != null)
		{
			this.mCallback();
			return true;
		}
		if (this.target != null && !string.IsNullOrEmpty(this.methodName))
		{
			MethodInfo m = this.target.GetType().GetMethod(this.methodName,
				BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
			if (m == null)
			{
				Debug.LogError("EventDelegate: " + this.target.GetType().Name + " has no method " + this.methodName + "()");
				return false;
			}
			try
			{
				m.Invoke(this.target, null);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException ?? e;
			}
			return true;
		}
		return false;
	}

	bool Is(Callback call)
	{
		return this.mCallback != null && this.mCallback == call;
	}

	// Runs every delegate of the list; a one-shot delegate is dropped after it ran. Delegates added while the list runs
	// wait for the next call.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		foreach (EventDelegate del in list.ToArray())
		{
			if (del == null || !list.Contains(del))
			{
				continue;
			}
			del.Execute();
			if (del.oneShot)
			{
				list.Remove(del);
			}
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	// The same callback is kept once.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null)
		{
			return null;
		}
		foreach (EventDelegate del in list)
		{
			if (del != null && del.Is(callback))
			{
				return del;
			}
		}
		EventDelegate added = new EventDelegate(callback);
		added.oneShot = oneShot;
		list.Add(added);
		return added;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		if (list != null && ev != null && !list.Contains(ev))
		{
			list.Add(ev);
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
		{
			return null;
		}
		list.Clear();
		return Add(list, callback);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
		{
			return false;
		}
		return list.RemoveAll(del => del != null && del.Is(callback)) > 0;
	}
}
