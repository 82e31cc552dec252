/*
 * Plays one-shot effects on one AudioSource and looping music on a second, each added to this
 * object on first need. Clips load by name from Resources and are cached. Both switches are read
 * from PlayerPrefs on every use, and bgmName remembers the last requested track so BgmOn can
 * restart it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Galnovik.Sound
{
	/// <summary>
	/// Plays effects and background music from the clips under Resources/Sound. SoundOn and BgmOn
	/// are kept in PlayerPrefs, so the choice survives a restart; turning the music off stops it
	/// and turning it on again resumes the last music.
	/// </summary>
	public class SoundManager : MonoSingleton<SoundManager>
	{
		const string SOUND_KEY = "SoundOn";
		const string BGM_KEY = "BgmOn";
		const string SOUND_PATH = "Sound/";

		AudioSource effectSource;
		AudioSource bgmSource;
		string bgmName;
		readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

		public bool SoundOn
		{
			// A missing key reads as 1, so sound is on for a fresh install.
			get { return PlayerPrefs.GetInt(SOUND_KEY, 1) == 1; }
			set
			{
				PlayerPrefs.SetInt(SOUND_KEY, value ? 1 : 0);
				PlayerPrefs.Save();
			}
		}

		public bool BgmOn
		{
			get { return PlayerPrefs.GetInt(BGM_KEY, 1) == 1; }
			set
			{
				PlayerPrefs.SetInt(BGM_KEY, value ? 1 : 0);
				PlayerPrefs.Save();
				if (value)
				{
					// bgmName is null before any music or after StopBGM, so switching on then
					// plays nothing.
					if (bgmName != null)
						PlayBGM(bgmName);
				}
				else if (bgmSource != null)
				{
					bgmSource.Stop();
				}
			}
		}

		public IEnumerator Initialize()
		{
			if (effectSource == null)
				effectSource = gameObject.AddComponent<AudioSource>();
			if (bgmSource == null)
			{
				bgmSource = gameObject.AddComponent<AudioSource>();
				bgmSource.loop = true;
			}
			yield return null;
		}

		AudioClip GetClip(string name)
		{
			AudioClip clip;
			if (!clips.TryGetValue(name, out clip))
			{
				clip = Resources.Load(SOUND_PATH + name) as AudioClip;
				// A missing clip is cached as null as well, so a bad name is not loaded again and
				// PlaySound skips it.
				clips[name] = clip;
			}
			return clip;
		}

		public void PlaySound(string name)
		{
			if (!SoundOn)
				return;
			if (effectSource == null)
				effectSource = gameObject.AddComponent<AudioSource>();
			AudioClip clip = GetClip(name);
			if (clip != null)
				effectSource.PlayOneShot(clip);
		}

		public void PlayBGM(string name)
		{
			if (bgmSource == null)
			{
				bgmSource = gameObject.AddComponent<AudioSource>();
				bgmSource.loop = true;
			}
			// Asking again for the track already playing leaves it running instead of restarting
			// it.
			if (bgmName == name && bgmSource.isPlaying)
				return;
			bgmName = name;
			bgmSource.Stop();
			bgmSource.clip = GetClip(name);
			// With BgmOn false the clip is still set and bgmName kept, so turning BgmOn on later
			// starts this track.
			if (BgmOn && bgmSource.clip != null)
				bgmSource.Play();
		}

		public void StopBGM()
		{
			bgmName = null;
			if (bgmSource != null)
				bgmSource.Stop();
		}
	}
}
