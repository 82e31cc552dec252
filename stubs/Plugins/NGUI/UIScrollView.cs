// Replacement for NGUI's UIScrollView (NGUI plug-in): content under a clipping UIPanel on the same object; moving the
// view moves this transform and shifts the panel's clip offset back, so the content slides under a fixed clip.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
	}

	public Movement movement = Movement.Vertical;
	public float scrollWheelFactor = 0.25f;

	public UIPanel panel
	{
		get { return this.GetComponent<UIPanel>(); }
	}

	// The widgets under the view, in the view's own space.
	public Bounds bounds
	{
		get { return NGUIMath.CalculateRelativeWidgetBounds(this.transform); }
	}

	public bool canMoveHorizontally
	{
		get { return this.movement != Movement.Vertical; }
	}

	public bool canMoveVertically
	{
		get { return this.movement != Movement.Horizontal; }
	}

	public void MoveRelative(Vector3 relative)
	{
		this.transform.localPosition += relative;
		UIPanel p = this.panel;
		if (p != null)
		{
			Vector2 co = p.clipOffset;
			co.x -= relative.x;
			co.y -= relative.y;
			p.clipOffset = co;
		}
	}

	// Back to the start: the content's bottom left corner at the clip's bottom left corner, on the axes the view moves
	// along (a vertical view starts at its bottom, as the world map's zero offset is).
	public void ResetPosition()
	{
		UIPanel p = this.panel;
		if (p == null)
		{
			return;
		}
		Bounds b = this.bounds;
		if (b.size.x == 0f && b.size.y == 0f)
		{
			return;
		}
		Vector4 clip = p.finalClipRegion;
		Vector3 offset = Vector3.zero;
		if (this.canMoveHorizontally)
		{
			offset.x = (clip.x - clip.z * 0.5f) - b.min.x;
		}
		if (this.canMoveVertically)
		{
			offset.y = (clip.y - clip.w * 0.5f) - b.min.y;
		}
		if (offset.x != 0f || offset.y != 0f)
		{
			this.MoveRelative(offset);
		}
	}

	// A mouse wheel turn: positive delta moves the content up (towards its end).
	public void Scroll(float delta)
	{
		if (delta == 0f)
		{
			return;
		}
		UIPanel p = this.panel;
		float size = (p != null) ? (this.canMoveVertically ? p.finalClipRegion.w : p.finalClipRegion.z) : 0f;
		float amount = delta * this.scrollWheelFactor * size;
		this.MoveRelative(this.canMoveVertically ? new Vector3(0f, amount, 0f) : new Vector3(-amount, 0f, 0f));
	}
}
