// Stand-in for HOTween's Sequence (Holoville.HOTween): plays tweens (and pauses) placed on one time line, in
// order, as one tween with its own loops; created paused until Play().
using System;
using System.Collections.Generic;

namespace Holoville.HOTween
{
	public class Sequence : ABSTweenComponent
	{
		class Item
		{
			public float start;
			public ABSTweenComponent tween;
		}

		readonly List<Item> items = new List<Item>();
		float lastTime;

		public Sequence()
		{
			Pause();
			HOTween.Add(this);
		}

		public Sequence(SequenceParms parms)
			: this()
		{
			parms.ApplyTo(this);
		}

		public void Append(IHOTweenComponent twMember)
		{
			Insert(duration, twMember);
		}

		public void Insert(float time, IHOTweenComponent twMember)
		{
			ABSTweenComponent tween = (ABSTweenComponent)twMember;
			// From now on the sequence drives it.
			HOTween.Remove(tween);
			items.Add(new Item { start = time, tween = tween });
			float end = time + (float.IsInfinity(tween.FullDuration) ? tween.duration : tween.FullDuration);
			duration = Math.Max(duration, end);
		}

		public void AppendInterval(float duration)
		{
			this.duration += duration;
		}

		internal override void Render(float local)
		{
			// Going back in time the parts are set in reverse order, so the earliest part decides the start state.
			bool backward = local < lastTime;
			lastTime = local;
			for (int n = 0; n < items.Count; n++)
			{
				Item item = items[backward ? items.Count - 1 - n : n];
				ABSTweenComponent tween = item.tween;
				if (tween.killed || (local < item.start && !tween.started))
					continue;
				float full = float.IsInfinity(tween.FullDuration) ? tween.duration : tween.FullDuration;
				float time = Math.Min(Math.Max(local - item.start, 0f), full);
				if (tween.started && time == tween.elapsed)
					continue;
				tween.GoTo(time);
			}
		}

		internal override bool HasDeadTarget()
		{
			foreach (Item item in items)
			{
				if (item.tween.HasDeadTarget())
					return true;
			}
			return false;
		}

		internal override bool Involves(object target)
		{
			foreach (Item item in items)
			{
				if (item.tween.Involves(target))
					return true;
			}
			return false;
		}
	}
}
