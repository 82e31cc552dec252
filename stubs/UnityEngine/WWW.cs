// Stand-in for Unity's engine type WWW: the URL escaping helpers, and a download (http(s) or file://) that a
// coroutine waits for with `yield return www` (the frame loop resumes it once isDone); `texture` is a blank
// Texture2D of the downloaded image's size.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly string requestUrl;
		volatile bool done;
		byte[] data;
		string failure;

		public WWW(string url)
		{
			requestUrl = url;
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				Finish(null, "malformed URL: " + url);
			}
			else if (uri.IsFile)
			{
				try
				{
					Finish(File.ReadAllBytes(uri.LocalPath), null);
				}
				catch (Exception e)
				{
					Finish(null, e.Message);
				}
			}
			else
			{
				Task.Run(async () =>
				{
					try
					{
						Finish(await http.GetByteArrayAsync(uri), null);
					}
					catch (Exception e)
					{
						Finish(null, e.Message);
					}
				});
			}
		}

		public string url { get { return requestUrl; } }

		public bool isDone { get { return done; } }

		// null while downloading and after a good download, else what went wrong
		public string error { get { return done ? failure : null; } }

		public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }

		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		// A new blank texture of the image's size (8 x 8 when the data is no image Unity would read).
		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(8, 8);
				tex.LoadImage(bytes);
				return tex;
			}
		}

		public void Dispose()
		{
		}

		void Finish(byte[] result, string message)
		{
			data = result;
			failure = message;
			done = true;
		}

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
	}
}
