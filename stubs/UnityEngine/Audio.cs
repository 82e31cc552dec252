// Stand-in for Unity's engine types AudioSource, AudioClip and AudioListener. Nothing is heard: a source that
// plays counts as playing for its clip's length (unscaled time), or until stopped when it loops.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		float clipLength;

		public float length { get { return clipLength; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.clipLength = frequency > 0 ? (float)lengthSamples / frequency : 0f;
			return clip;
		}
	}

	public class AudioSource : Behaviour
	{
		float startedAt;
		float pausedAt = -1f;
		bool playing;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;

		public bool isPlaying
		{
			get
			{
				if (!playing || pausedAt >= 0f)
				{
					return false;
				}
				if (loop && clip != null)
				{
					return true;
				}
				if (clip == null || Time.unscaledTime - startedAt >= clip.length)
				{
					playing = false;
				}
				return playing;
			}
		}

		public float time
		{
			get
			{
				if (!playing || clip == null)
				{
					return 0f;
				}
				float t = (pausedAt >= 0f ? pausedAt : Time.unscaledTime) - startedAt;
				return clip.length > 0f && loop ? t % clip.length : System.Math.Min(t, clip.length);
			}
		}

		public void Play()
		{
			startedAt = Time.unscaledTime;
			pausedAt = -1f;
			playing = clip != null;
		}

		public void Stop()
		{
			playing = false;
			pausedAt = -1f;
		}

		public void Pause()
		{
			if (playing && pausedAt < 0f)
			{
				pausedAt = Time.unscaledTime;
			}
		}

		public void UnPause()
		{
			if (pausedAt >= 0f)
			{
				startedAt += Time.unscaledTime - pausedAt;
				pausedAt = -1f;
			}
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;

		public static bool pause { get; set; }
	}
}
