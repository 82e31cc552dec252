// Stand-in for Unity's engine types Texture and Texture2D: a blank image that knows its size (nothing is drawn).
namespace UnityEngine
{
	public class Texture : Object
	{
		int texWidth;
		int texHeight;

		public virtual int width
		{
			get { return texWidth; }
			set { texWidth = value; }
		}

		public virtual int height
		{
			get { return texHeight; }
			set { texHeight = value; }
		}
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}
}
