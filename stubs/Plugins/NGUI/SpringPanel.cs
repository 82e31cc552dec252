// Replacement for NGUI's SpringPanel (NGUI plug-in): moves a scroll view's object (and its panel's clip offset back)
// towards a target local position, a part each frame by the strength, and stops on arrival.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPanel>();
		}
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Transform t = this.transform;
		Vector3 before = t.localPosition;
		float factor = 1f - Mathf.Exp(-this.strength * Time.unscaledDeltaTime);
		Vector3 after = Vector3.Lerp(before, this.target, factor);
		bool arrived = (after - this.target).sqrMagnitude < 0.25f;
		if (arrived)
		{
			after = this.target;
		}
		t.localPosition = after;

		UIPanel panel = this.GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector3 moved = after - before;
			Vector2 co = panel.clipOffset;
			co.x -= moved.x;
			co.y -= moved.y;
			panel.clipOffset = co;
		}

		if (arrived)
		{
			this.enabled = false;
		}
	}
}
