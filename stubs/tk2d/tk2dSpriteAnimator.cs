// Stand-in for the 2D Toolkit plug-in (tk2dSpriteAnimator): plays the clips listed in its data by name, each for its length, in game time.
using System;
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	/// <summary>The clips this animator knows; the first is the default clip.</summary>
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	tk2dSpriteAnimationClip current;
	float played;
	bool playing;

	/// <summary>The clip playing or last played (the default clip before any).</summary>
	public tk2dSpriteAnimationClip CurrentClip
	{
		get { return current ?? (clips.Length > 0 ? clips[0] : null); }
	}

	public void Play(string name)
	{
		tk2dSpriteAnimationClip clip = Array.Find(clips, c => c.name == name);
		if (clip == null)
		{
			Debug.Log("tk2d: no animation clip " + name + " on " + gameObject.name);
			return;
		}
		current = clip;
		played = 0f;
		playing = true;
	}

	public bool IsPlaying(string name)
	{
		return playing && current.name == name;
	}

	protected void Update()
	{
		if (!playing)
			return;
		played += Time.deltaTime;
		if (played >= current.length && !current.loop)
			playing = false;
	}
}

[Serializable]
public class tk2dSpriteAnimationClip
{
	public string name;
	/// <summary>Seconds one pass takes.</summary>
	public float length = 1f;
	public bool loop;
}
