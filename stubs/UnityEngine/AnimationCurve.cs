// Stand-in for Unity's engine types AnimationCurve, Keyframe and WrapMode: a curve through keys, each with an
// in and an out slope, evaluated piecewise as a cubic Hermite spline and held at its end values outside its keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value)
			: this(time, value, 0f, 0f)
		{
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	public class AnimationCurve
	{
		readonly List<Keyframe> keyList = new List<Keyframe>();

		public WrapMode preWrapMode = WrapMode.Clamp;
		public WrapMode postWrapMode = WrapMode.Clamp;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public Keyframe[] keys
		{
			get { return keyList.ToArray(); }
			set
			{
				keyList.Clear();
				if (value != null)
				{
					keyList.AddRange(value);
				}
				keyList.Sort((a, b) => a.time.CompareTo(b.time));
			}
		}

		public int length { get { return keyList.Count; } }

		public Keyframe this[int index] { get { return keyList[index]; } }

		public int AddKey(float time, float value)
		{
			return AddKey(new Keyframe(time, value));
		}

		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < keyList.Count && keyList[i].time < key.time)
			{
				i++;
			}
			if (i < keyList.Count && keyList[i].time == key.time)
			{
				return -1;
			}
			keyList.Insert(i, key);
			return i;
		}

		public float Evaluate(float time)
		{
			int n = keyList.Count;
			if (n == 0)
			{
				return 0f;
			}
			if (n == 1 || time <= keyList[0].time)
			{
				return keyList[0].value;
			}
			if (time >= keyList[n - 1].time)
			{
				return keyList[n - 1].value;
			}
			int i = 1;
			while (keyList[i].time < time)
			{
				i++;
			}
			Keyframe k0 = keyList[i - 1];
			Keyframe k1 = keyList[i];
			float dt = k1.time - k0.time;
			if (dt <= 0f)
			{
				return k1.value;
			}
			float s = (time - k0.time) / dt;
			float s2 = s * s;
			float s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * k0.value
				+ (s3 - 2f * s2 + s) * dt * k0.outTangent
				+ (-2f * s3 + 3f * s2) * k1.value
				+ (s3 - s2) * dt * k1.inTangent;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float slope = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}
	}
}
