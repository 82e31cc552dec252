// Stand-in for UnityEngine.Resources (Unity engine): Load finds a file under Engine.ResourcesRoot by its name without
// extension (a TextAsset, or a blank Texture2D/AudioClip for image and sound files); an asked-for image-like type comes
// back blank; a prefab path whose last part names a component type comes back as a blank placeholder prefab asset
// holding that component, with a child object for each serialized component or GameObject field ("missing art is a
// blank placeholder"), and what the view's data file beside it gives (names, field values). Anything else is null, as
// in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		const int PlaceholderDepth = 5;
		const int PlaceholderArrayLength = 4;

		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();
		static Type placeholderRoot;
		static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".gif", ".bmp" };
		static readonly string[] audioExtensions = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };
		static readonly string[] imageFolders = { "image", "images", "texture", "textures", "sprite", "sprites", "worldmap" };

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null)
				return null;
			Type type = systemTypeInstance ?? typeof(Object);
			path = path.Replace('\\', '/').Trim('/');
			while (path.Contains("//"))
				path = path.Replace("//", "/");
			string key = path + "|" + type.FullName;
			Object asset;
			if (cache.TryGetValue(key, out asset) && (ReferenceEquals(asset, null) || !asset.destroyed))
				return asset;
			asset = Find(path, type);
			cache[key] = asset;
			return asset;
		}

		internal static void ClearCache()
		{
			cache.Clear();
		}

		static Object Find(string path, Type type)
		{
			string name = path.Contains("/") ? path.Substring(path.LastIndexOf('/') + 1) : path;
			string file = FindFile(path);
			string ext = file == null ? Path.GetExtension(path).ToLowerInvariant() : Path.GetExtension(file).ToLowerInvariant();
			bool image = imageExtensions.Contains(ext);
			bool audio = audioExtensions.Contains(ext);
			if (file == null && !image && !audio && path.Contains("/"))
				image = path.Split('/').Reverse().Skip(1).Any(d => imageFolders.Contains(d.ToLowerInvariant()));

			if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
			{
				GameObject prefab = Prefab(path, name, null);
				if (typeof(Component).IsAssignableFrom(type) && (prefab == null || prefab.GetComponent(type) == null) && !type.IsAbstract)
					prefab = Prefab(path, name, type); // the prefab's script is the type asked for
				if (prefab == null || type == typeof(GameObject))
					return prefab;
				return prefab.GetComponent(type);
			}
			if (type == typeof(TextAsset) || (type == typeof(Object) && file != null && !image && !audio))
			{
				if (file == null)
					return null;
				TextAsset text = new TextAsset(File.ReadAllBytes(file));
				text.name = name;
				return text;
			}
			if (type == typeof(Object))
			{
				if (image)
					type = typeof(Texture2D);
				else if (audio)
					type = typeof(AudioClip);
				else
					return Prefab(path, name, null);
			}
			return Blank(type, name, file);
		}

		// The file whose name without extension matches the last part of the path.
		static string FindFile(string path)
		{
			string full = Path.Combine(Engine.ResourcesRoot, path);
			string dir = Path.GetDirectoryName(full);
			string name = Path.GetFileName(full);
			if (!Directory.Exists(dir))
				return null;
			string[] files = Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)).ToArray();
			return files.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name)
				?? files.FirstOrDefault(f => Path.GetFileName(f) == name)
				?? files.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
		}

		// A blank asset of an image-like type (Texture2D, Sprite, Material, AudioClip...).
		static Object Blank(Type type, string name, string file)
		{
			Object asset;
			if (type.IsAssignableFrom(typeof(Texture2D)))
			{
				int w = 2, h = 2;
				ReadPngSize(file, ref w, ref h);
				asset = new Texture2D(w, h);
			}
			else if (type == typeof(AudioClip))
				asset = AudioClip.Create(name, 44100, 1, 44100, false);
			else if (type.IsAbstract || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
				return null;
			else
			{
				try
				{
					asset = (Object)Activator.CreateInstance(type, true);
				}
				catch (MissingMethodException)
				{
					return null;
				}
			}
			asset.name = name;
			return asset;
		}

		static void ReadPngSize(string file, ref int w, ref int h)
		{
			if (file == null || !file.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
				return;
			byte[] head = new byte[24];
			using (FileStream s = File.OpenRead(file))
			{
				if (s.Read(head, 0, 24) < 24)
					return;
			}
			w = (head[16] << 24) | (head[17] << 16) | (head[18] << 8) | head[19];
			h = (head[20] << 24) | (head[21] << 16) | (head[22] << 8) | head[23];
		}

		#region placeholder prefabs
		static GameObject Prefab(string path, string name, Type script)
		{
			string key = path + "|prefab" + (script == null ? "" : "|" + script.FullName);
			Object cached;
			if (cache.TryGetValue(key, out cached) && (ReferenceEquals(cached, null) || !cached.destroyed))
				return (GameObject)cached;
			Type type = script ?? ComponentType(name);
			GameObject prefab = null;
			if (type != null)
			{
				bool was = Engine.buildingAsset;
				Engine.buildingAsset = true;
				try
				{
					prefab = new GameObject(name);
					Component c = prefab.AddComponent(type);
					placeholderRoot = type;
					Fill(c, 0, new HashSet<Type> { type });
					Apply(prefab, path);
				}
				finally
				{
					Engine.buildingAsset = was;
					placeholderRoot = null;
				}
			}
			cache[key] = prefab;
			return prefab;
		}

		// The view's data shipped beside its path ("Windows/ShopWindow.prefab.json"), what its art holds: for each
		// object, by its path below the prefab as the placeholder names it ("" is the prefab itself), "name" renames it
		// and any other key sets the serialized field of that name on its component (enums as numbers).
		static void Apply(GameObject prefab, string path)
		{
			string file = Path.Combine(Engine.ResourcesRoot, path + ".prefab.json");
			if (!File.Exists(file))
				return;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
			{
				// Every object is found before any is renamed, so the paths stay those of the placeholder.
				List<KeyValuePair<Transform, JsonElement>> found = new List<KeyValuePair<Transform, JsonElement>>();
				foreach (JsonProperty o in doc.RootElement.EnumerateObject())
				{
					Transform t = prefab.transform.Find(o.Name);
					if (t == null)
						throw new InvalidOperationException(file + ": no " + o.Name);
					found.Add(new KeyValuePair<Transform, JsonElement>(t, o.Value));
				}
				foreach (KeyValuePair<Transform, JsonElement> pair in found)
				{
					foreach (JsonProperty v in pair.Value.EnumerateObject())
					{
						if (v.Name == "name")
						{
							pair.Key.gameObject.name = v.Value.GetString();
							continue;
						}
						var target = pair.Key.GetComponents<Component>().SelectMany(c => SerializedFields(c.GetType()).Select(f => new { c, f }))
							.FirstOrDefault(x => x.f.Name == v.Name);
						if (target == null)
							throw new InvalidOperationException(file + ": " + pair.Key.name + " has no field " + v.Name);
						target.f.SetValue(target.c, JsonSerializer.Deserialize(v.Value.GetRawText(), target.f.FieldType));
					}
				}
			}
		}

		// A component type of that name in any loaded assembly (scripts first).
		static Type ComponentType(string name)
		{
			Type found;
			if (componentTypes.TryGetValue(name, out found))
				return found;
			List<Type> candidates = new List<Type>();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types.Where(t => t != null).ToArray();
				}
				candidates.AddRange(types.Where(t => t.Name == name && !t.IsAbstract && !t.IsGenericTypeDefinition && typeof(Component).IsAssignableFrom(t)));
			}
			found = candidates.FirstOrDefault(t => typeof(MonoBehaviour).IsAssignableFrom(t)) ?? candidates.FirstOrDefault();
			if (found != null)
				componentTypes[name] = found;
			return found;
		}

		// Fields Unity would serialize: public ones (not [NonSerialized]) and [SerializeField] ones, of the class and its bases.
		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized)
						continue;
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
						yield return f;
				}
			}
		}

		static bool IsReference(Type t)
		{
			return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface);
		}

		static void Fill(Component component, int depth, HashSet<Type> onPath)
		{
			if (depth >= PlaceholderDepth)
				return;
			foreach (FieldInfo f in SerializedFields(component.GetType()))
			{
				Type ft = f.FieldType;
				object current = f.GetValue(component);
				if (IsReference(ft))
				{
					if (current == null)
						f.SetValue(component, Required(component, ft) ?? Ancestor(component, ft, onPath) ?? Child(component.transform, f.Name, ft, depth, onPath));
				}
				else if (ft.IsArray && ft.GetArrayRank() == 1 && IsReference(ft.GetElementType()))
				{
					if (current != null && ((Array)current).Length > 0)
						continue;
					Type et = ft.GetElementType();
					Array array = Array.CreateInstance(et, PlaceholderArrayLength);
					for (int i = 0; i < PlaceholderArrayLength; i++)
						array.SetValue(Child(component.transform, f.Name + i, et, depth, onPath), i);
					f.SetValue(component, array);
				}
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsReference(ft.GetGenericArguments()[0]))
				{
					if (current != null && ((IList)current).Count > 0)
						continue;
					Type et = ft.GetGenericArguments()[0];
					IList list = (IList)Activator.CreateInstance(ft);
					for (int i = 0; i < PlaceholderArrayLength; i++)
						list.Add(Child(component.transform, f.Name + i, et, depth, onPath));
					f.SetValue(component, list);
				}
			}
		}

		// A field typed by a component that the script's own class requires ([RequireComponent]) is that component
		// on the same object, as its art wires it.
		static object Required(Component component, Type type)
		{
			foreach (RequireComponent r in component.GetType().GetCustomAttributes(typeof(RequireComponent), false))
			{
				if (r.m_Type0 == type || r.m_Type1 == type || r.m_Type2 == type)
					return component.GetComponent(type);
			}
			return null;
		}

		// A field typed by a script that an object above it on the path holds (a back reference, such as a layer's
		// scroll) is that object's component, as its art wires it.
		static object Ancestor(Component component, Type type, HashSet<Type> onPath)
		{
			if (!onPath.Contains(type))
				return null;
			for (Transform t = component.transform; t != null; t = t.parent)
			{
				Component c = t.GetComponent(type);
				if (c != null)
					return c;
			}
			return null;
		}

		// A child object named after the field, holding the field's component type.
		static object Child(Transform parent, string name, Type type, int depth, HashSet<Type> onPath)
		{
			GameObject child = new GameObject(name);
			child.transform.SetParent(parent, false);
			if (type == typeof(GameObject))
				return child;
			if (type == typeof(Transform))
				return child.transform;
			Component c = child.AddComponent(Derived(type));
			if (!onPath.Contains(type))
			{
				onPath.Add(type);
				Fill(c, depth + 1, onPath);
				onPath.Remove(type);
			}
			return c;
		}
		// A field typed by a base script that only its subclasses fill (a list row): the subclass from the same assembly
		// whose name shares the longest start (4 letters or more) with the prefab's own script, as its art would hold.
		static Type Derived(Type type)
		{
			if (placeholderRoot == null || !typeof(MonoBehaviour).IsAssignableFrom(type) || SerializedFields(type).Any())
				return type;
			Type best = type;
			int bestLength = 3;
			foreach (Type t in type.Assembly.GetTypes())
			{
				if (t.IsAbstract || !t.IsSubclassOf(type))
					continue;
				int n = 0;
				while (n < t.Name.Length && n < placeholderRoot.Name.Length && char.ToLowerInvariant(t.Name[n]) == char.ToLowerInvariant(placeholderRoot.Name[n]))
					n++;
				if (n > bestLength)
				{
					best = t;
					bestLength = n;
				}
			}
			return best;
		}
		#endregion
	}
}
