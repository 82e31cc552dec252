// Stand-in for 2D Toolkit's tk2dSpriteAnimator, tk2dSpriteAnimation, tk2dSpriteAnimationClip and
// tk2dSpriteAnimationFrame: plays a clip by name frame by frame at its fps; a clip played once ends after
// frames / fps seconds and then calls AnimationCompleted; a looped clip never ends. A clip that the library does
// not hold (no animation data is shipped) plays as a one-shot clip of DefaultFrames frames at DefaultFps.
using System;
using UnityEngine;

public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
}

public class tk2dSpriteAnimationClip
{
	public enum WrapMode
	{
		Loop,
		Once
	}

	public string name;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30f;
	public WrapMode wrapMode = WrapMode.Once;
}

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		foreach (tk2dSpriteAnimationClip clip in clips)
		{
			if (clip != null && clip.name == name)
				return clip;
		}
		return null;
	}
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public const int DefaultFrames = 10;
	public const float DefaultFps = 30f;

	public tk2dSpriteAnimation Library;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	tk2dSpriteAnimationClip currentClip;
	bool playing;
	float clipTime;
	int frame = -1;

	public bool IsPlaying(string name)
	{
		return playing && currentClip != null && currentClip.name == name;
	}

	public void Play(string name)
	{
		tk2dSpriteAnimationClip clip = Library != null ? Library.GetClipByName(name) : null;
		if (clip == null)
		{
			clip = new tk2dSpriteAnimationClip { name = name, fps = DefaultFps, frames = new tk2dSpriteAnimationFrame[DefaultFrames] };
		}
		currentClip = clip;
		playing = true;
		clipTime = 0f;
		frame = -1;
		ShowFrame(0);
	}

	public void Stop()
	{
		playing = false;
	}

	void Update()
	{
		if (!playing)
			return;
		clipTime += Time.deltaTime;
		int count = currentClip.frames.Length;
		int index = currentClip.fps > 0f ? (int)(clipTime * currentClip.fps) : 0;
		if (currentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop)
		{
			ShowFrame(count > 0 ? index % count : 0);
		}
		else if (index >= count)
		{
			ShowFrame(count - 1);
			playing = false;
			if (AnimationCompleted != null)
				AnimationCompleted(this, currentClip);
		}
		else
		{
			ShowFrame(index);
		}
	}

	void ShowFrame(int index)
	{
		if (index == frame || index < 0 || index >= currentClip.frames.Length)
			return;
		frame = index;
		tk2dSpriteAnimationFrame f = currentClip.frames[index];
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		if (f != null && f.spriteCollection != null && sprite != null)
		{
			sprite.Collection = f.spriteCollection;
			sprite.SetSprite(f.spriteId);
		}
	}
}
