// Stand-in for UnityEngine.MonoBehaviour (Unity engine): script base; its message methods (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy...) are found by reflection and called by the Engine frame loop;
// coroutines and Invoke.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal bool enabledCalled;    // OnEnable ran and OnDisable is owed
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
				Engine.StopCoroutine(c);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time);
		}
	}
}
