// Stand-in for Unity's engine types Texture and Texture2D: a blank image that knows its size (nothing is drawn).
// LoadImage reads the size from PNG or JPEG bytes.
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

		// Takes the size of the PNG or JPEG image in data; false (size unchanged) for anything else.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (!PngSize(data, out w, out h) && !JpegSize(data, out w, out h))
			{
				return false;
			}
			width = w;
			height = h;
			return true;
		}

		static bool PngSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null || d.Length < 24 || d[0] != 0x89 || d[1] != 'P' || d[2] != 'N' || d[3] != 'G')
			{
				return false;
			}
			w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
			h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
			return true;
		}

		static bool JpegSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null || d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
			{
				return false;
			}
			int i = 2;
			while (i + 9 < d.Length)
			{
				if (d[i] != 0xFF)
				{
					return false;
				}
				int marker = d[i + 1];
				if (marker == 0xFF)
				{
					i++;
					continue;
				}
				int len = (d[i + 2] << 8) | d[i + 3];
				bool frame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
				if (frame)
				{
					h = (d[i + 5] << 8) | d[i + 6];
					w = (d[i + 7] << 8) | d[i + 8];
					return true;
				}
				i += 2 + len;
			}
			return false;
		}
	}
}
