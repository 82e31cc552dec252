// Stand-in for the Unity engine's player loop (Unity engine): the scene registry, the MonoBehaviour life cycle and the
// frame loop (Start, Update, Invoke, coroutines, LateUpdate, end-of-frame destroys) that the Player and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		internal static bool buildingAsset;

		public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string PrefsPath = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
		public static Action<string> LoadLevelHandler;
		public static Action QuitHandler;

		// The live scene objects (a snapshot).
		public static IEnumerable<GameObject> Objects
		{
			get { return scene.Where(g => !g.destroyed).ToArray(); }
		}

		#region frame loop
		// One frame.
		public static void Step(float deltaTime)
		{
			Time.unscaledDeltaTime = deltaTime;
			// Time.deltaTime is not capped here, whereas Unity limits it to Time.maximumDeltaTime,
			// so a long step hands its whole length, scaled by timeScale, to scripts.
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			Time.unscaledTime += deltaTime;
			// realtimeSinceStartup only advances by the stepped time, unlike Unity's, which
			// follows the wall clock.
			Time.realtimeSinceStartup += deltaTime;
			Time.frameCount++;

			// No FixedUpdate or OnGUI is called and no physics runs in this frame, unlike Unity's
			// loop.
			List<MonoBehaviour> behaviours = LiveBehaviours();
			foreach (MonoBehaviour mb in behaviours)
			{
				if (!mb.destroyed && mb.awoken && !mb.started && mb.isActiveAndEnabled)
				{
					mb.started = true;
					IEnumerator routine = CallMessage(mb, "Start") as IEnumerator;
					if (routine != null)
						StartCoroutine(mb, routine);
				}
			}
			foreach (MonoBehaviour mb in behaviours)
			{
				if (!mb.destroyed && mb.started && mb.isActiveAndEnabled)
					CallMessage(mb, "Update");
			}
			RunInvokes();
			RunCoroutines(false);
			foreach (MonoBehaviour mb in behaviours)
			{
				if (!mb.destroyed && mb.started && mb.isActiveAndEnabled)
					CallMessage(mb, "LateUpdate");
			}
			RunCoroutines(true);
			RunDestroys();
			scene.RemoveAll(g => g.destroyed);
			Input.EndFrame();
		}

		// Steps frames for the given time.
		public static void Run(float seconds, float frame = 1f / 60f)
		{
			int frames = (int)Math.Ceiling(seconds / frame - 1e-4);
			for (int i = 0; i < frames; i++)
				Step(frame);
		}

		// Destroys every live object at once and clears the clock (a new scene, or test isolation).
		public static void Reset()
		{
			// OnDestroy handlers may make new objects: those go too.
			for (int pass = 0; pass < 4 && scene.Any(g => !g.destroyed); pass++)
			{
				foreach (GameObject g in Objects.Where(g => g.transform.parentTransform == null).ToArray())
				{
					if (!g.destroyed)
						DestroyNow(g);
				}
			}
			foreach (GameObject g in scene)
			{
				foreach (Component c in g.components)
					c.destroyed = true;
				g.destroyed = true;
			}
			scene.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			Resources.ClearCache();
			Input.ResetInputAxes();
			Time.Reset();
		}

		// Application.LoadLevel: every scene object not kept by DontDestroyOnLoad goes.
		public static void DestroyForLoad()
		{
			foreach (GameObject g in Objects.Where(g => g.transform.parentTransform == null && !g.dontDestroyOnLoad).ToArray())
			{
				if (!g.destroyed)
					DestroyNow(g);
			}
			Time.timeSinceLevelLoad = 0f;
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject g in scene.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy)
					continue;
				foreach (Component c in g.components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.destroyed)
						list.Add(mb);
				}
			}
			return list;
		}
		#endregion

		#region scene and life cycle
		internal static void Register(GameObject g)
		{
			scene.Add(g);
		}

		internal static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (GameObject g in scene.ToArray())
			{
				if (g.destroyed || !g.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(g))
					yield return g;
				foreach (Component c in g.components.ToArray())
				{
					if (!c.destroyed && type.IsInstanceOfType(c))
						yield return c;
				}
			}
		}

		internal static void ComponentAdded(Component c)
		{
			GameObject g = c.gameObject;
			if (g.inScene && g.activeInHierarchy && c is MonoBehaviour)
				Activate((MonoBehaviour)c);
		}

		// Runs a change that may turn objects of the subtree on or off, then the life cycle for those that did.
		internal static void ChangeActivation(GameObject root, Action change)
		{
			if (!root.inScene)
			{
				change();
				return;
			}
			List<GameObject> all = root.Hierarchy(true).ToList();
			bool[] before = all.Select(g => g.activeInHierarchy).ToArray();
			change();
			for (int i = 0; i < all.Count; i++)
			{
				GameObject g = all[i];
				if (g.destroyed)
					continue;
				bool now = g.activeInHierarchy;
				if (now && !before[i])
					ActivateObject(g);
				else if (!now && before[i])
					DeactivateObject(g);
			}
		}

		internal static void ActivateObject(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				if (!g.activeInHierarchy || g.destroyed)
					return;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.destroyed)
					Activate(mb);
			}
		}

		static void Activate(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				CallMessage(mb, "Awake");
			}
			if (!mb.destroyed && mb.enabledFlag && !mb.enabledCalled && mb.gameObject.activeInHierarchy)
			{
				mb.enabledCalled = true;
				CallMessage(mb, "OnEnable");
			}
		}

		static void DeactivateObject(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed)
					continue;
				if (mb.enabledCalled)
				{
					mb.enabledCalled = false;
					CallMessage(mb, "OnDisable");
				}
				StopCoroutines(mb);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.destroyed || mb.gameObject == null || !mb.gameObject.inScene || !mb.gameObject.activeInHierarchy)
				return;
			if (mb.enabledFlag)
				Activate(mb);
			else if (mb.enabledCalled)
			{
				mb.enabledCalled = false;
				CallMessage(mb, "OnDisable");
			}
		}

		internal static IEnumerable<Type> RequiredComponents(Type type)
		{
			foreach (object a in type.GetCustomAttributes(true))
			{
				if (a.GetType().Name != "RequireComponent" && a.GetType().Name != "RequireComponentAttribute")
					continue;
				foreach (FieldInfo f in a.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.FieldType == typeof(Type) && f.GetValue(a) != null)
						yield return (Type)f.GetValue(a);
				}
				foreach (PropertyInfo p in a.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
				{
					if (p.PropertyType == typeof(Type) && p.GetIndexParameters().Length == 0 && p.GetValue(a, null) != null)
						yield return (Type)p.GetValue(a, null);
				}
			}
		}
		#endregion

		#region destroy
		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (obj.destroyPending && t <= 0f)
				return;
			if (t <= 0f)
				obj.destroyPending = true;
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
		}

		static void RunDestroys()
		{
			while (true)
			{
				KeyValuePair<Object, float>[] due = destroyQueue.Where(e => e.Value <= Time.time).ToArray();
				if (due.Length == 0)
					return;
				foreach (KeyValuePair<Object, float> e in due)
					destroyQueue.Remove(e);
				foreach (KeyValuePair<Object, float> e in due)
				{
					if (!e.Key.destroyed)
						DestroyNow(e.Key);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject g = obj as GameObject;
			if (g != null)
			{
				DestroyGameObject(g);
				return;
			}
			Component c = obj as Component;
			if (c is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + c.name + "'.");
				return;
			}
			if (c != null)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					if (mb.enabledCalled)
					{
						mb.enabledCalled = false;
						CallMessage(mb, "OnDisable");
					}
					StopCoroutines(mb);
					CancelInvoke(mb);
					if (mb.awoken)
						CallMessage(mb, "OnDestroy");
				}
				c.destroyed = true;
				if (c.gameObject != null)
					c.gameObject.RemoveComponent(c);
				return;
			}
			obj.destroyed = true;
		}

		static void DestroyGameObject(GameObject root)
		{
			List<GameObject> all = root.Hierarchy(true).ToList();
			if (root.inScene)
			{
				foreach (GameObject g in all)
				{
					if (g.activeInHierarchy)
						DeactivateObject(g);
				}
				foreach (GameObject g in all)
				{
					foreach (Component c in g.components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb == null || mb.destroyed)
							continue;
						StopCoroutines(mb);
						CancelInvoke(mb);
						if (mb.awoken)
							CallMessage(mb, "OnDestroy");
					}
				}
			}
			if (root.transform.parentTransform != null)
				root.transform.parentTransform.children.Remove(root.transform);
			root.transform.parentTransform = null;
			foreach (GameObject g in all)
			{
				foreach (Component c in g.components)
					c.destroyed = true;
				g.destroyed = true;
			}
		}
		#endregion

		#region messages
		// Methods of the given name declared by the script classes (not the engine bases), private ones too.
		static MethodInfo[] Methods(Type type, string name)
		{
			(Type, string) key = (type, name);
			MethodInfo[] found;
			if (methodCache.TryGetValue(key, out found))
				return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
						list.Add(m);
				}
			}
			found = list.ToArray();
			methodCache[key] = found;
			return found;
		}

		// The method to call for a message with an optional argument.
		internal static MethodInfo FindMethod(Type type, string name, object arg)
		{
			MethodInfo[] ms = Methods(type, name);
			if (arg != null)
			{
				foreach (MethodInfo m in ms)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(arg))
						return m;
				}
			}
			foreach (MethodInfo m in ms)
			{
				if (m.GetParameters().Length == 0)
					return m;
			}
			if (arg == null)
			{
				foreach (MethodInfo m in ms)
					return m;
			}
			return null;
		}

		internal static object Call(object target, MethodInfo m, object[] args)
		{
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 0)
				args = new object[0];
			else if (args == null || args.Length == 0 || (args[0] == null && ps[0].ParameterType.IsValueType))
				args = new object[] { ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null };
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		static object CallMessage(MonoBehaviour mb, string name)
		{
			MethodInfo[] ms = Methods(mb.GetType(), name);
			foreach (MethodInfo m in ms)
			{
				if (m.GetParameters().Length == 0)
					return Call(mb, m, null);
			}
			return null;
		}

		// SendMessage: calls the method on every script of the object; true when one had it.
		internal static bool SendMessageTo(GameObject g, string name, object value)
		{
			if (g == null || g.destroyed || !g.activeInHierarchy)
				return false;
			bool received = false;
			foreach (Component c in g.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed)
					continue;
				MethodInfo m = FindMethod(mb.GetType(), name, value);
				if (m == null)
					continue;
				received = true;
				Call(mb, m, new object[] { value });
			}
			return received;
		}
		#endregion

		#region coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (owner.destroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine);
			owner.coroutines.Add(c);
			coroutines.Add(c);
			c.Advance();
			if (c.done)
				Finish(c);
			return c;
		}

		internal static void StopCoroutine(Coroutine c)
		{
			c.done = true;
			Finish(c);
		}

		static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in mb.coroutines.ToArray())
				StopCoroutine(c);
		}

		static void Finish(Coroutine c)
		{
			c.owner.coroutines.Remove(c);
			coroutines.Remove(c);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			bool ran = true;
			while (ran)
			{
				// A coroutine that waited for one that ends in this pass runs on in the same frame.
				ran = false;
				foreach (Coroutine c in coroutines.ToArray())
				{
					if (!c.Ready(endOfFrame))
						continue;
					ran = true;
					c.Advance();
					if (c.done)
						Finish(c);
				}
			}
		}
		#endregion

		#region invoke
		class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public float time;
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time)
		{
			invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + time });
		}

		internal static void CancelInvoke(MonoBehaviour target)
		{
			invokes.RemoveAll(e => e.target == (object)target);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (e.time > Time.time || !invokes.Contains(e))
					continue;
				if (e.target.destroyed)
				{
					invokes.Remove(e);
					continue;
				}
				invokes.Remove(e);
				MethodInfo m = FindMethod(e.target.GetType(), e.method, null);
				if (m == null)
					Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
				else if (e.target.gameObject.activeInHierarchy)
					Call(e.target, m, null);
			}
		}
		#endregion
	}
}
