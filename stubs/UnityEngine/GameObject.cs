// Stand-in for UnityEngine.GameObject (Unity engine): holds components and a Transform; active state drives the
// MonoBehaviour life cycle (Awake/OnEnable/OnDisable); SendMessage/BroadcastMessage; static Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool inScene;            // false for prefab assets (Resources.Load) and clones under construction
		internal bool dontDestroyOnLoad;
		Transform transformComponent;

		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, new Type[0])
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			inScene = !Engine.buildingAsset;
			transformComponent = new Transform();
			Attach(transformComponent);
			if (inScene)
				Engine.Register(this);
			foreach (Type t in components)
				AddComponent(t);
		}

		// For clones: no life cycle until the whole hierarchy is built.
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			transformComponent = new Transform();
			Attach(transformComponent);
		}

		void Attach(Component c)
		{
			c.attachedTo = this;
			components.Add(c);
		}

		public Transform transform
		{
			get { return transformComponent; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return activeSelfFlag; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!activeSelfFlag)
					return false;
				Transform p = transformComponent.parentTransform;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value)
				return;
			Engine.ChangeActivation(this, () => activeSelfFlag = value);
		}

		public Component AddComponent(Type componentType)
		{
			// Adding to a destroyed object throws InvalidOperationException in this stub, unlike
			// Unity, which throws MissingReferenceException for a destroyed object.
			if (destroyed)
				throw new InvalidOperationException("AddComponent on a destroyed GameObject");
			foreach (Type req in Engine.RequiredComponents(componentType))
			{
				if (GetComponent(req) == null)
					AddComponent(req);
			}
			if (componentType == typeof(Transform))
				return transformComponent;
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// Used by the cloner: adds an instance with no life cycle.
		internal void AttachClone(Component c)
		{
			if (c is Transform)
				return;
			Attach(c);
		}

		internal void RemoveComponent(Component c)
		{
			components.Remove(c);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component[] GetComponents(Type type)
		{
			return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		}

		public T[] GetComponents<T>()
		{
			return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentInChildren(type, false);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			return Hierarchy(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T), false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			return Hierarchy(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Hierarchy(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transformComponent; t != null; t = t.parentTransform)
			{
				if (!t.gameObject.activeInHierarchy)
					continue;
				Component c = t.gameObject.GetComponent(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		// This object and its descendants, depth first; inactive branches skipped unless asked.
		internal IEnumerable<GameObject> Hierarchy(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				yield break;
			yield return this;
			foreach (Transform child in transformComponent.children.ToArray())
			{
				foreach (GameObject g in child.gameObject.Hierarchy(includeInactive))
					yield return g;
			}
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Engine.SendMessageTo(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Finds an active scene object by name, or by path "a/b/c".
		public static GameObject Find(string name)
		{
			if (name == null)
				return null;
			if (name.Contains("/"))
			{
				// A path like "/Player" has no slash left after TrimStart, so IndexOf gives -1 and
				// the Substring call on the next lines throws in this stub, unlike Unity, whose
				// Find returns the active root object named Player.
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string first = path.Substring(0, slash);
				foreach (GameObject root in Engine.Objects.Where(g => g.transform.parentTransform == null && g.name == first && g.activeInHierarchy))
				{
					Transform t = root.transform.Find(path.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy)
						return t.gameObject;
				}
				return null;
			}
			return Engine.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		// Unity 4 shortcuts.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
	}
}
