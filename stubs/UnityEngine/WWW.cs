// Stand-in for Unity's engine type WWW (the URL escaping helpers the code calls).
using System.Net;
using System.Text;

namespace UnityEngine
{
	public class WWW
	{
		// Form-style escaping of the UTF-8 bytes: a space becomes '+', other reserved characters %XX.
		public static string EscapeURL(string s)
		{
			return EscapeURL(s, Encoding.UTF8);
		}

		public static string EscapeURL(string s, Encoding e)
		{
			if (s == null)
			{
				return null;
			}
			if (s.Length == 0)
			{
				return "";
			}
			return Encoding.ASCII.GetString(WebUtility.UrlEncodeToBytes(e.GetBytes(s), 0, e.GetByteCount(s)));
		}

		public static string UnEscapeURL(string s)
		{
			return UnEscapeURL(s, Encoding.UTF8);
		}

		public static string UnEscapeURL(string s, Encoding e)
		{
			if (s == null)
			{
				return null;
			}
			byte[] raw = e.GetBytes(s);
			return e.GetString(WebUtility.UrlDecodeToBytes(raw, 0, raw.Length));
		}
	}
}
