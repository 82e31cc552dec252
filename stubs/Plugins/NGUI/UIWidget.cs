// Replacement for NGUI's UIWidget (NGUI plug-in): the base of every drawn element; keeps size, pivot, depth, colour and
// alpha (nothing is drawn). Its corners give the bounds that NGUIMath and UIScrollView measure.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	// A placeholder widget (no art) is as wide as the 640-unit design width of the UI.
	[SerializeField] protected int mWidth = 640;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected Color mColor = Color.white;

	public int width
	{
		get { return this.mWidth; }
		set { this.mWidth = value; }
	}

	public int height
	{
		get { return this.mHeight; }
		set { this.mHeight = value; }
	}

	public int depth
	{
		get { return this.mDepth; }
		set { this.mDepth = value; }
	}

	// The anchor point of the rectangle; changing it keeps the size and the local position.
	public Pivot pivot
	{
		get { return this.mPivot; }
		set { this.mPivot = value; }
	}

	public Color color
	{
		get { return this.mColor; }
		set { this.mColor = value; }
	}

	public float alpha
	{
		get { return this.mColor.a; }
		set
		{
			Color c = this.mColor;
			c.a = value;
			this.mColor = c;
		}
	}

	// Where the pivot sits in the rectangle: (0,0) bottom left to (1,1) top right.
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)this.mPivot;
			float x = (p % 3) * 0.5f;
			float y = 1f - (p / 3) * 0.5f;
			return new Vector2(x, y);
		}
	}

	// The rectangle in the widget's own space: bottom left, top left, top right, bottom right.
	public Vector3[] localCorners
	{
		get
		{
			Vector2 po = this.pivotOffset;
			float x0 = -po.x * this.mWidth;
			float y0 = -po.y * this.mHeight;
			float x1 = x0 + this.mWidth;
			float y1 = y0 + this.mHeight;
			return new Vector3[]
			{
				new Vector3(x0, y0, 0f),
				new Vector3(x0, y1, 0f),
				new Vector3(x1, y1, 0f),
				new Vector3(x1, y0, 0f),
			};
		}
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector3[] c = this.localCorners;
			for (int i = 0; i < c.Length; i++)
			{
				c[i] = this.transform.TransformPoint(c[i]);
			}
			return c;
		}
	}

	public virtual void MakePixelPerfect()
	{
		Vector3 pos = this.transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		this.transform.localPosition = pos;
	}
}
