using System;
using System.Collections;

using UnityEngine;

using Holoville.HOTween;
using ProjectN;
using ProjectN.Window;
using ProjectN.Window.Component;
using Object = UnityEngine.Object;

/// <summary>
/// UI and object helpers, called both as OOO.X(obj, ...) and as obj.X(...). A null target is
/// passed over, so fields left empty in a prefab do no harm.
/// </summary>
public static class OOO
{
	#region Active
	public static void Active(this Component c, bool on)
	{
		if (c != null)
		{
			c.gameObject.SetActive(on);
		}
	}

	public static void Active(this GameObject g, bool on)
	{
		if (g != null)
		{
			g.SetActive(on);
		}
	}

	public static void Enable(this UIButton b, bool on)
	{
		if (b != null)
		{
			b.isEnabled = on;
		}
	}
	#endregion

	#region Set
	public static void Set(this UILabel l, string s)
	{
		if (l != null)
		{
			l.text = s;
		}
	}

	public static void Set(this UILabel l, int n)
	{
		Set(l, n.ToString());
	}

	/// <summary>
	/// Sets the text as it is, past the localisation of OUILabel.
	/// </summary>
	public static void SetTextForce(this OUILabel l, string s)
	{
		if (l != null)
		{
			l.SetTextForce(s);
		}
	}

	public static void Set(this UISprite s, string spriteName)
	{
		if (s != null)
		{
			s.spriteName = spriteName;
		}
	}

	public static void Set(this UITexture t, Texture2D tex)
	{
		if (t != null)
		{
			t.mainTexture = tex;
		}
	}

	/// <summary>
	/// The button's normal sprite.
	/// </summary>
	public static void Set(this OUIButton b, string spriteName)
	{
		if (b != null)
		{
			b.normalSprite = spriteName;
		}
	}

	public static void Set(this UIInput i, string text)
	{
		if (i != null)
		{
			i.value = text;
		}
	}

	public static void Set(this UIToggle t, bool v)
	{
		if (t != null)
		{
			t.value = v;
		}
	}

	public static void Set(this UIProgressBar p, float v)
	{
		if (p != null)
		{
			p.value = v;
		}
	}

	public static void Set(this UserInfoItem u, string name, int score, string url)
	{
		if (u != null)
		{
			u.Setup(name, score, url);
		}
	}

	public static void Set(this tk2dSprite s, string spriteName)
	{
		if (s != null)
		{
			s.SetSprite(spriteName);
		}
	}

	public static void Set(this tk2dSprite s, tk2dSpriteCollectionData collection, string spriteName)
	{
		if (s != null)
		{
			s.SetSprite(collection, spriteName);
		}
	}

	public static void Set(this tk2dTextMesh t, int n)
	{
		if (t != null)
		{
			t.text = n.ToString();
		}
	}

	/// <summary>
	/// The text of the button's label.
	/// </summary>
	public static void Text(this OUIButton b, string s)
	{
		if (b != null)
		{
			Set(b.GetComponentInChildren<UILabel>(), s);
		}
	}

	public static string Get(this UIInput i)
	{
		return i != null ? i.value : string.Empty;
	}
	#endregion

	#region Transform
	public static void Position(this Component c, float x, float y)
	{
		Position(c, new Vector3(x, y, 0f));
	}

	public static void Position(this Component c, float x, float y, float z)
	{
		Position(c, new Vector3(x, y, z));
	}

	/// <summary>
	/// Local position.
	/// </summary>
	public static void Position(this Component c, Vector3 p)
	{
		if (c != null)
		{
			c.transform.localPosition = p;
		}
	}

	/// <summary>
	/// World position.
	/// </summary>
	public static void GlobalPosition(this Component c, Vector3 p)
	{
		if (c != null)
		{
			c.transform.position = p;
		}
	}

	public static void Scale(this Component c, float s)
	{
		Scale(c, s, s, s);
	}

	public static void Scale(this Component c, float x, float y, float z)
	{
		if (c != null)
		{
			c.transform.localScale = new Vector3(x, y, z);
		}
	}

	/// <summary>
	/// Local rotation from Euler angles in degrees.
	/// </summary>
	public static void Rotation(this Component c, float x, float y, float z)
	{
		if (c != null)
		{
			c.transform.localRotation = Quaternion.Euler(x, y, z);
		}
	}

	/// <summary>
	/// Renames the GameObject.
	/// </summary>
	public static void Name(this Component c, string name)
	{
		if (c != null)
		{
			c.gameObject.name = name;
		}
	}
	#endregion

	#region Widget
	public static void Size(this UILabel l, int fontSize)
	{
		if (l != null)
		{
			l.fontSize = fontSize;
		}
	}

	public static void Color(this UILabel l, int r, int g, int b)
	{
		Color(l, ParseColor(r, g, b));
	}

	public static void Color(this UILabel l, Color c)
	{
		if (l != null)
		{
			l.color = c;
		}
	}

	public static Color ParseColor(int r, int g, int b)
	{
		return new Color(r / 255f, g / 255f, b / 255f, 1f);
	}

	public static void Dimension(this UIWidget w, int width, int height)
	{
		if (w != null)
		{
			w.width = width;
			w.height = height;
		}
	}

	public static void DimensionX(this UIWidget w, int width)
	{
		if (w != null)
		{
			w.width = width;
		}
	}

	public static void Dimension(this tk2dSlicedSprite s, int width, int height)
	{
		if (s != null)
		{
			s.dimensions = new Vector2(width, height);
		}
	}

	public static void ColliderSize(this BoxCollider2D c, int width, int height)
	{
		if (c != null)
		{
			c.size = new Vector2(width, height);
		}
	}

	public static void ColliderSize(this BoxCollider c, int width, int height)
	{
		if (c != null)
		{
			c.size = new Vector3(width, height, c.size.z);
		}
	}

	public static void Fill(this UISprite s, float amount)
	{
		if (s != null)
		{
			s.fillAmount = amount;
		}
	}
	#endregion

	#region Tween
	/// <summary>
	/// Sets the alpha to from, then tweens it to to over duration seconds.
	/// </summary>
	public static void TweenAlpha(this UIWidget w, float from, float to, float duration)
	{
		if (w != null)
		{
			w.alpha = from;
			HOTween.To(w, duration, "alpha", to);
		}
	}

	public static void TweenValue(this UIProgressBar p, float to, float duration)
	{
		if (p != null)
		{
			HOTween.To(p, duration, "value", to);
		}
	}
	#endregion

	#region Create / Load
	public static GameObject Create(string path)
	{
		return Create(path, null);
	}

	public static GameObject Create(string path, GameObject parent)
	{
		return Create(Resources.Load(path) as GameObject, parent);
	}

	/// <summary>
	/// A copy of prefab under parent (at the scene root when parent is null).
	/// </summary>
	public static GameObject Create(GameObject prefab, GameObject parent)
	{
		if (prefab == null)
		{
			return null;
		}
		if (parent != null)
		{
			return NGUITools.AddChild(parent, prefab);
		}
		return (GameObject)Object.Instantiate(prefab);
	}

	public static T Create<T>(string path) where T : Component
	{
		return Create<T>(path, null);
	}

	/// <summary>
	/// Copies the prefab at Resources path under parent and returns its component T.
	/// </summary>
	public static T Create<T>(string path, GameObject parent) where T : Component
	{
		T prefab = Resources.Load(path, typeof(T)) as T;
		return prefab != null ? Create<T>(prefab.gameObject, parent) : null;
	}

	public static T Create<T>(GameObject prefab, GameObject parent) where T : Component
	{
		GameObject go = Create(prefab, parent);
		return go != null ? go.GetComponent<T>() : null;
	}

	/// <summary>
	/// Loads the image at url (web or file) and hands it to done; nothing is called for an empty
	/// url or a failed load.
	/// </summary>
	public static void Load(string url, Action<string, Texture2D> done)
	{
		if (string.IsNullOrEmpty(url))
		{
			return;
		}
		MonoSingleton<WindowManager>.Instance.StartCoroutine(LoadImage(url, done));
	}

	private static IEnumerator LoadImage(string url, Action<string, Texture2D> done)
	{
		WWW www = new WWW(url);
		yield return www;

		if (string.IsNullOrEmpty(www.error) && done != null)
		{
			done(url, www.texture);
		}
	}
	#endregion

	#region Sound
	public static void PlaySound(SoundType type)
	{
		PlaySound(type.ToString());
	}

	public static void PlaySound(string name)
	{
		MonoSingleton<Galnovik.Sound.SoundManager>.Instance.PlaySound(name);
	}

	public static void PlayBGM(SoundType type)
	{
		MonoSingleton<Galnovik.Sound.SoundManager>.Instance.PlayBGM(type.ToString());
	}

	public static void StopBGM()
	{
		MonoSingleton<Galnovik.Sound.SoundManager>.Instance.StopBGM();
	}
	#endregion

	#region Random
	/// <summary>
	/// True with probability p (always for p of 1 or more).
	/// </summary>
	public static bool Probability1(float p)
	{
		return UnityEngine.Random.value < p;
	}
	#endregion
}
