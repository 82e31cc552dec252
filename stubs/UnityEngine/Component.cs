// Stand-in for UnityEngine.Component (Unity engine): a part attached to a GameObject; forwards the GameObject's
// lookups (GetComponent...), messages, name and tag; Unity 4 shortcuts (renderer, camera, collider...).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject attachedTo;

		public GameObject gameObject
		{
			get { return attachedTo; }
		}

		public Transform transform
		{
			get { return attachedTo == null ? null : attachedTo.transform; }
		}

		public override string name
		{
			get { return attachedTo == null ? base.name : attachedTo.name; }
			set
			{
				if (attachedTo == null)
					base.name = value;
				else
					attachedTo.name = value;
			}
		}

		public string tag
		{
			get { return attachedTo.tag; }
			set { attachedTo.tag = value; }
		}

		public bool CompareTag(string tag)
		{
			// An undefined tag just compares unequal here; Unity reports an error for a tag that
			// is not defined.
			return attachedTo.tag == tag;
		}

		public Component GetComponent(Type type) { return attachedTo.GetComponent(type); }
		public T GetComponent<T>() { return attachedTo.GetComponent<T>(); }
		public Component[] GetComponents(Type type) { return attachedTo.GetComponents(type); }
		public T[] GetComponents<T>() { return attachedTo.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return attachedTo.GetComponentInChildren(type); }
		public Component GetComponentInChildren(Type type, bool includeInactive) { return attachedTo.GetComponentInChildren(type, includeInactive); }
		public T GetComponentInChildren<T>() { return attachedTo.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return attachedTo.GetComponentInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type) { return attachedTo.GetComponentsInChildren(type); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return attachedTo.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return attachedTo.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return attachedTo.GetComponentsInChildren<T>(includeInactive); }
		public Component GetComponentInParent(Type type) { return attachedTo.GetComponentInParent(type); }
		public T GetComponentInParent<T>() { return attachedTo.GetComponentInParent<T>(); }

		// Unity 4 shortcuts.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
	}
}
