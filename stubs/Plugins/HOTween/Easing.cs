// Stand-in for HOTween's ease equations (Holoville.HOTween): maps the played fraction of a tween (0..1) to the
// fraction of the way from the start value to the end value.
using System;

namespace Holoville.HOTween
{
	internal static class Easing
	{
		public const float DefaultOvershoot = 1.70158f;

		public static float Apply(EaseType type, float t, float overshoot)
		{
			switch (type)
			{
				case EaseType.Linear:
					return t;
				case EaseType.EaseInQuad:
					return t * t;
				case EaseType.EaseOutQuad:
					return t * (2f - t);
				case EaseType.EaseInOutQuad:
					return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
				case EaseType.EaseOutQuart:
				{
					float u = 1f - t;
					return 1f - u * u * u * u;
				}
				case EaseType.EaseInCirc:
					return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
				case EaseType.EaseOutCirc:
				{
					float u = t - 1f;
					return (float)Math.Sqrt(Math.Max(0f, 1f - u * u));
				}
				case EaseType.EaseInBack:
					return t * t * ((overshoot + 1f) * t - overshoot);
				case EaseType.EaseOutBack:
				{
					float u = t - 1f;
					return u * u * ((overshoot + 1f) * u + overshoot) + 1f;
				}
			}
			return t;
		}
	}
}
