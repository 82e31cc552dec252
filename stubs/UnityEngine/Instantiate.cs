// Stand-in for the Unity engine's Object.Instantiate (Unity engine): deep-clones a GameObject hierarchy with all its
// components; fields that point into the cloned hierarchy point at the clones; the clone then joins the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Cloner
	{
		sealed class RefComparer : IEqualityComparer<object>
		{
			public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			if (ReferenceEquals(original, null) || original.destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject;
			if (srcRoot == null && original is Component)
				srcRoot = ((Component)original).gameObject;
			if (srcRoot == null)
				return original.CloneShallow();

			Dictionary<object, object> map = new Dictionary<object, object>(new RefComparer());
			List<GameObject> made = new List<GameObject>();
			GameObject root = Build(srcRoot, null, map, made);
			root.name = srcRoot.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, map);
			}

			if (parent != null)
				root.transform.LinkParent(parent);
			if (position.HasValue)
				root.transform.position = position.Value;
			if (rotation.HasValue)
				root.transform.rotation = rotation.Value;

			if (!Engine.buildingAsset)
			{
				foreach (GameObject g in made)
				{
					g.inScene = true;
					Engine.Register(g);
				}
				foreach (GameObject g in made)
				{
					if (!g.destroyed && g.activeInHierarchy)
						Engine.ActivateObject(g);
				}
			}
			return (Object)map[original];
		}

		static GameObject Build(GameObject src, GameObject parent, Dictionary<object, object> map, List<GameObject> made)
		{
			GameObject g = new GameObject(src.name, false);
			made.Add(g);
			g.activeSelfFlag = src.activeSelfFlag;
			g.layer = src.layer;
			g.tag = src.tag;
			g.transform.CopyLocal(src.transform);
			map[src] = g;
			map[src.transform] = g.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				map[c] = copy;
				g.AttachClone(copy);
			}
			if (parent != null)
				g.transform.LinkParent(parent.transform);
			foreach (Transform child in src.transform.children)
				Build(child.gameObject, g, map, made);
			return g;
		}

		// The instance fields to copy: those of the scripts and engine components, not the engine's own bookkeeping.
		static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] found;
			if (fieldCache.TryGetValue(type, out found))
				return found;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (t == typeof(Object) || t == typeof(Component) || t == typeof(Transform) || t == typeof(GameObject))
						continue;
					if (t == typeof(MonoBehaviour))
						continue;
					list.Add(f);
				}
			}
			found = list.ToArray();
			fieldCache[type] = found;
			return found;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			// Every instance field is copied here, private ones too; Unity copies only serialized
			// fields, so the others keep their initial values in the clone.
			foreach (FieldInfo f in Fields(src.GetType()))
				f.SetValue(dst, Remap(f.GetValue(src), map));
		}

		// Values copied as they are, except references into the clone, and arrays, lists and [Serializable] plain
		// objects, which are copied with their own references remapped.
		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null)
				return null;
			object mapped;
			if (value is Object)
				return map.TryGetValue(value, out mapped) ? mapped : value;
			Type type = value.GetType();
			if (type.IsValueType || value is string || value is Delegate)
				return value;
			if (map.TryGetValue(value, out mapped))
				return mapped;
			if (value is Array)
			{
				Array a = (Array)value;
				Array copy = (Array)a.Clone();
				map[value] = copy;
				if (a.Rank == 1 && !type.GetElementType().IsPrimitive)
				{
					for (int i = 0; i < a.Length; i++)
						copy.SetValue(Remap(a.GetValue(i), map), i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				map[value] = copy;
				foreach (object item in (IList)value)
					copy.Add(Remap(item, map));
				return copy;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && (type.Namespace == null || !type.Namespace.StartsWith("System")) && type.GetConstructor(Type.EmptyTypes) != null)
			{
				object copy = Activator.CreateInstance(type);
				map[value] = copy;
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}
	}
}
