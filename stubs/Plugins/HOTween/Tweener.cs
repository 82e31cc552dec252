// Stand-in for HOTween's Tweener (Holoville.HOTween): tweens the named fields or properties of one target over
// its duration with an ease curve. Values of type float, int, Vector2, Vector3, Vector4, Color and Quaternion (the
// latter by its euler angles; its end value can be a Quaternion or a Vector3 of angles).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public class Tweener : ABSTweenComponent
	{
		internal object target;
		internal EaseType easeType = EaseType.EaseOutQuad;
		internal float overshoot = Easing.DefaultOvershoot;
		readonly List<PropTween> props = new List<PropTween>();

		internal Tweener(object target, float duration, TweenParms parms, bool isFrom)
		{
			this.target = target;
			this.duration = duration;
			parms.ApplyTo(this);
			easeType = parms.easeType;
			overshoot = parms.overshoot;

			foreach (TweenParms.PropData data in parms.props)
			{
				PropTween prop = PropTween.Create(target, data);
				if (prop != null)
					props.Add(prop);
			}

			// A From tween shows its start value at once; the value the target has now is where it ends.
			if (isFrom)
			{
				foreach (PropTween prop in props)
					prop.InitFrom();
				Render(0f);
			}
		}

		internal override void Startup()
		{
			foreach (PropTween prop in props)
				prop.InitTo();
		}

		internal override void Render(float local)
		{
			float fraction = duration > 0f ? Easing.Apply(easeType, local / duration, overshoot) : 1f;
			foreach (PropTween prop in props)
				prop.Set(fraction);
		}

		internal override bool HasDeadTarget()
		{
			UnityEngine.Object obj = target as UnityEngine.Object;
			return !ReferenceEquals(obj, null) && obj == null;
		}

		internal override bool Involves(object target)
		{
			return ReferenceEquals(this.target, target);
		}

		class PropTween
		{
			enum Kind { Float, Int, Vector2, Vector3, Vector4, Color, Quaternion }

			object target;
			FieldInfo field;
			PropertyInfo property;
			Kind kind;
			object value;
			bool relative;
			bool ready;
			float[] start;
			float[] end;

			public static PropTween Create(object target, TweenParms.PropData data)
			{
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				PropTween prop = new PropTween();
				prop.target = target;
				prop.value = data.value;
				prop.relative = data.relative;
				Type memberType = null;
				for (Type type = target.GetType(); type != null && memberType == null; type = type.BaseType)
				{
					prop.property = type.GetProperty(data.name, flags | BindingFlags.DeclaredOnly);
					if (prop.property != null && prop.property.CanRead && prop.property.CanWrite)
					{
						memberType = prop.property.PropertyType;
						break;
					}
					prop.property = null;
					prop.field = type.GetField(data.name, flags | BindingFlags.DeclaredOnly);
					if (prop.field != null)
						memberType = prop.field.FieldType;
				}
				if (memberType == null)
				{
					Debug.LogWarning("HOTween: " + target.GetType().Name + " has no property \"" + data.name + "\" to tween");
					return null;
				}
				// Only these seven member types can be tweened in this stub. A member of any other
				// type gets a warning, and the property is dropped from the tween. HOTween also
				// has plugins for further types such as Rect and string.
				if (memberType == typeof(float)) prop.kind = Kind.Float;
				else if (memberType == typeof(int)) prop.kind = Kind.Int;
				else if (memberType == typeof(Vector2)) prop.kind = Kind.Vector2;
				else if (memberType == typeof(Vector3)) prop.kind = Kind.Vector3;
				else if (memberType == typeof(Vector4)) prop.kind = Kind.Vector4;
				else if (memberType == typeof(Color)) prop.kind = Kind.Color;
				else if (memberType == typeof(Quaternion)) prop.kind = Kind.Quaternion;
				else
				{
					Debug.LogWarning("HOTween: cannot tween \"" + data.name + "\" of type " + memberType.Name);
					return null;
				}
				return prop;
			}

			// Tween to the given value: starts where the target is now.
			public void InitTo()
			{
				if (ready)
					return;
				ready = true;
				start = Components(Get());
				end = Components(value);
				if (relative)
					end = Add(start, end);
				else if (kind == Kind.Quaternion && value is Quaternion)
					end = ShortestAngles(start, end);
			}

			// Tween from the given value: ends where the target is now.
			public void InitFrom()
			{
				ready = true;
				end = Components(Get());
				start = Components(value);
				if (relative)
					start = Add(end, start);
				else if (kind == Kind.Quaternion && value is Quaternion)
					start = ShortestAngles(end, start);
			}

			public void Set(float fraction)
			{
				if (!ready)
					return;
				float[] c = new float[start.Length];
				for (int i = 0; i < c.Length; i++)
					c[i] = start[i] + (end[i] - start[i]) * fraction;
				object result;
				switch (kind)
				{
					case Kind.Float: result = c[0]; break;
					case Kind.Int: result = (int)Math.Round(c[0]); break;
					case Kind.Vector2: result = new Vector2(c[0], c[1]); break;
					case Kind.Vector3: result = new Vector3(c[0], c[1], c[2]); break;
					case Kind.Vector4: result = new Vector4(c[0], c[1], c[2], c[3]); break;
					case Kind.Color: result = new Color(c[0], c[1], c[2], c[3]); break;
					default: result = Quaternion.Euler(c[0], c[1], c[2]); break;
				}
				if (property != null)
					property.SetValue(target, result, null);
				else
					field.SetValue(target, result);
			}

			object Get()
			{
				return property != null ? property.GetValue(target, null) : field.GetValue(target);
			}

			float[] Components(object v)
			{
				switch (kind)
				{
					case Kind.Float:
					case Kind.Int:
						return new float[] { Convert.ToSingle(v) };
					case Kind.Vector2:
					{
						Vector2 w = v is Vector3 ? (Vector2)(Vector3)v : (Vector2)v;
						return new float[] { w.x, w.y };
					}
					case Kind.Vector3:
					{
						Vector3 w = v is Vector2 ? (Vector3)(Vector2)v : (Vector3)v;
						return new float[] { w.x, w.y, w.z };
					}
					case Kind.Vector4:
					{
						Vector4 w = (Vector4)v;
						return new float[] { w.x, w.y, w.z, w.w };
					}
					case Kind.Color:
					{
						Color w = (Color)v;
						return new float[] { w.r, w.g, w.b, w.a };
					}
					default:
					{
						Vector3 w = v is Quaternion ? ((Quaternion)v).eulerAngles : (Vector3)v;
						return new float[] { w.x, w.y, w.z };
					}
				}
			}

			static float[] Add(float[] a, float[] b)
			{
				float[] c = new float[a.Length];
				for (int i = 0; i < c.Length; i++)
					c[i] = a[i] + b[i];
				return c;
			}

			// Angles of `to` moved to within half a turn of `from`, so a rotation takes the short way.
			static float[] ShortestAngles(float[] from, float[] to)
			{
				float[] c = new float[from.Length];
				for (int i = 0; i < c.Length; i++)
					c[i] = from[i] + Mathf.DeltaAngle(from[i], to[i]);
				return c;
			}
		}
	}
}
