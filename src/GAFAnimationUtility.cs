/*
 * Extension overloads that play a named sequence on a GAF movie clip with a given wrap mode. Each
 * one starts a coroutine on the clip itself. When an onComplete is given, the coroutine checks the
 * frame at the end of each frame and calls onComplete when playback reaches the sequence's end
 * frame or, in Loop mode, wraps around.
 */
using UnityEngine;
using System.Collections;
using System;
using GAFInternal.Core;

public static class GAFAnimationUtility {
	public static void Play (this GAF.Core.GAFMovieClip anim, string animName) {
		anim.setSequence(animName, true);
		anim.StartCoroutine(PlayInternal(anim, animName, anim.getAnimationWrapMode(), null));
	}
	
	public static void Play (this GAF.Core.GAFMovieClip anim, string animName, GAFWrapMode wrapMode, Action onComplete = null) {
		anim.StartCoroutine(PlayInternal(anim, animName, wrapMode, onComplete));
		anim.setAnimationWrapMode(wrapMode);
		anim.setSequence(animName, true);
	}
	
	public static void Play (this GAF.Core.GAFMovieClip anim, string animName, Action onComplete) {
		// This overload sets nothing itself, so the wrap mode and sequence are applied only when
		// PlayInternal first runs.
		anim.StartCoroutine(PlayInternal(anim, animName, GAFWrapMode.Once, onComplete));
	}
	
	private static IEnumerator PlayInternal (GAF.Core.GAFMovieClip anim, string animName, GAFWrapMode wrapMode, Action onComplete) {
		Debug.Log("Play GAF anim: " + animName);
		anim.setAnimationWrapMode(wrapMode);
		anim.setSequence(animName, true);
		if (onComplete != null) {
			uint currentFrameNumber = 0;
			// In Loop mode, a frame number lower than the last one seen means the sequence
			// wrapped. For example, frame 30 followed by frame 1 ends the wait.
			while ((anim.getAnimationWrapMode() == GAFWrapMode.Once && anim.currentFrameNumber < anim.currentSequence.endFrame) || (anim.getAnimationWrapMode() == GAFWrapMode.Loop && anim.currentFrameNumber < anim.currentSequence.endFrame && anim.currentFrameNumber >= currentFrameNumber)) {
				currentFrameNumber = anim.currentFrameNumber;
				yield return new WaitForEndOfFrame();
			}
			Debug.Log("GAF anim onComplete: " + animName);
			onComplete();
		}
	}
}
