// Replacement for NGUI's EventDelegate (NGUI plug-in): a callback kept in a widget's event list (onClick, onChange...);
// Execute runs a whole list.
using System.Collections.Generic;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	public EventDelegate(Callback call)
	{
		this.mCallback = call;
	}

	// Runs every delegate of the list. Delegates added while the list runs wait for the next call.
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
			if (del.mCallback != null)
			{
				del.mCallback();
			}
		}
	}

	// The same callback is kept once.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
		{
			return null;
		}
		foreach (EventDelegate del in list)
		{
			if (del != null && del.mCallback != null && del.mCallback == callback)
			{
				return del;
			}
		}
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}
}
