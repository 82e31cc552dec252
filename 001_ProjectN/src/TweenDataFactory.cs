/*
 * Builds per-frame keyframe tables for named tweens. Each tween is defined as a short list of key
 * poses, each with an end frame, displacement, scale, rotation and alpha. InterpolateAttribute
 * expands that list linearly into one entry per integer frame, and the result is cached in a
 * static dictionary keyed by the Tween enum. Instance is the public entry point: its first call
 * registers the built-in tweens, and later calls only look up the cache.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A single pose: a frame number plus the displacement, scale, rotation and alpha at that frame. It
/// is used both for key poses and for interpolated frames.
/// </summary>
public class TweenDataAttribute
{
	/// <summary>
	/// 목표 프레임
	/// </summary>
	public float EndFrame;
	/// <summary>
	/// 원점으로부터 변위
	/// </summary>
	public Vector3 Dv;
	/// <summary>
	/// 축척 변화
	/// </summary>
	public Vector3 Scale;
	/// <summary>
	/// 회전 변화
	/// </summary>
	public Vector3 Rotation;
	/// <summary>
	/// 불투명도
	/// </summary>
	public float Alpha;

	/// <param name="dv">원점으로부터 변위</param>
	/// <param name="scale">축척 변화</param>
	/// <param name="rotation">회전 변화</param>
	/// <param name="alpha">불투명도</param>
	public TweenDataAttribute(float endFrame, Vector3 dv, Vector3 scale, Vector3 rotation, float alpha)
	{
		this.EndFrame = endFrame;
		this.Dv = dv;
		this.Scale = scale;
		this.Rotation = rotation;
		this.Alpha = alpha;
	}
}

/// <summary>
/// Holds one expanded frame list; the factory replaces the list the constructor creates.
/// </summary>
public class TweenData
{
	public List<TweenDataAttribute>	AttributeList;

	public TweenData()
	{
		AttributeList = new List<TweenDataAttribute>();
	}
}

public class TweenDataFactory
{
	public enum Tween
	{
		None,
		Mushy,
	}

	private static bool isInit;

	private static Dictionary<Tween, TweenData> tweenDataContainer = null;

	private static void InitInstance()
	{
		if (isInit == false)
		{
			isInit = true;
			AddTweenData(Tween.Mushy, GetMushyData());
		}
	}

	private static void AddTweenData(Tween key, List<TweenDataAttribute> value)
	{
		if (tweenDataContainer == null)
		{
			tweenDataContainer = new Dictionary<Tween, TweenData>();
		}

		// Assigning through the indexer means registering the same key twice keeps only the last
		// table instead of throwing.
		tweenDataContainer[key] = new TweenData() { AttributeList = InterpolateAttribute(value) };
	}

	public static TweenData Instance(Tween action)
	{
		if (isInit == false)
		{
			InitInstance();
		}

		TweenData item = null;
		// Keys that were never registered, such as Tween.None, leave item null, so callers get
		// null.
		tweenDataContainer.TryGetValue(action, out item);
		
		return item;
	}

	/// <summary>
	/// 프레임간 데이터 보간값 추가
	/// </summary>
	private static List<TweenDataAttribute> InterpolateAttribute(List<TweenDataAttribute> attributeList)
	{
		List<TweenDataAttribute> result = new List<TweenDataAttribute>();
		TweenDataAttribute targetData;
		// The starting pose is frame 0 at rest: no displacement, unit scale, no rotation and full
		// alpha. The first key interpolates from it.
		TweenDataAttribute nowData = new TweenDataAttribute(0, Vector3.zero, Vector3.one, Vector3.zero, 1.0F);
		// nowFrame carries over between keys, so each frame number is emitted once. A key whose
		// EndFrame is not later than the previous one adds no frames but still becomes the start
		// of the next segment.
		int nowFrame = 1;
		float startFrame;

		for (int i = 0; i < attributeList.Count; ++i)
		{
			targetData = attributeList[i];
			startFrame = nowData.EndFrame;

			for (; nowFrame <= targetData.EndFrame; ++nowFrame)
			{
				// rate climbs to 1 across the segment. For Mushy's first key (EndFrame 4, start
				// 0), frames 1 to 4 get rates 0.25, 0.5, 0.75 and 1, so frame 1 has scale x 1.025
				// and y 0.975. The loop never runs when EndFrame equals startFrame, so the divisor
				// is never zero here.
				float rate = (nowFrame - startFrame) / (targetData.EndFrame - startFrame);
				result.Add(new TweenDataAttribute(
					nowFrame,
					nowData.Dv + rate * (targetData.Dv - nowData.Dv),
					nowData.Scale + rate * (targetData.Scale - nowData.Scale),
					nowData.Rotation + rate * (targetData.Rotation - nowData.Rotation),
					nowData.Alpha + rate * (targetData.Alpha - nowData.Alpha)));
			}

			nowData = targetData;
		}

		return result;
	}
	/// <summary>
	/// 말랑말랑 튀는 액션을 담는곳
	/// </summary>
	private static List<TweenDataAttribute> GetMushyData()
	{
		// Squashes wider (1.1 × 0.9) by frame 4, returns to rest at 8, stretches taller (0.9 ×
		// 1.1) at 12 and rests again at 16, which gives 16 frames after interpolation.
		return new List<TweenDataAttribute>() {
			new TweenDataAttribute (4, Vector3.zero, new Vector3(1.1f,0.9f,1.0f), Vector3.zero, 1.0f),
			new TweenDataAttribute (8, Vector3.zero, Vector3.one, Vector3.zero, 1.0f),
			new TweenDataAttribute (12, Vector3.zero, new Vector3(0.9f,1.1f,1.0f), Vector3.zero, 1.0f),
			new TweenDataAttribute (16, Vector3.zero, Vector3.one, Vector3.zero, 1.0f),
		};
	}
}
