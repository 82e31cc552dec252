// Stand-in for Unity's engine types AudioSource and AudioClip. Nothing is heard: a source that plays counts as
// playing for its clip's length (unscaled time), or until stopped when it loops.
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
		bool playing;

		public AudioClip clip;
		public bool loop;

		public bool isPlaying
		{
			get
			{
				if (!playing)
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

		public void Play()
		{
			startedAt = Time.unscaledTime;
			playing = clip != null;
		}

		public void Stop()
		{
			playing = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
		}
	}
}
