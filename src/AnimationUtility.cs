/*
 * Extension methods that play an animation and then run a callback once it finishes. Each public
 * method starts a coroutine on the supplied MonoBehaviour, and that coroutine polls the animator
 * once per frame. For a Unity Animator, it waits until the layer's current state matches the name,
 * then until the state changes or passes 90% of its normalized time. For a tk2dSpriteAnimator, it
 * waits until IsPlaying turns true and then false.
 */
using System.Collections;
using UnityEngine;
using System;

public static class AnimationUtility {
	
	public static int ToLayerIndex(this string layerName, Animator animator) {
		for (int i=0;i<animator.layerCount;i++) {
			if (layerName == animator.GetLayerName(i)) {
				return i;
			}
		}
		// A result of -1 means no layer on this animator has the given name.
		return -1;
	}
	
	public static void PlayOneShotCallback(this Animator animator, string stateName, Action callback, MonoBehaviour attachedTo, string layerName = "Base Layer", float normalisedTime = float.NegativeInfinity) {
		// The wait runs as a coroutine on attachedTo, so if that behaviour stops its coroutines
		// the callback is never called.
		attachedTo.StartCoroutine(PlayOneShotCallbackInternal(animator, stateName, callback, layerName, normalisedTime));
	}
	
	private static IEnumerator PlayOneShotCallbackInternal(Animator animator, string stateName, Action callback, string layerName, float normalisedTime) {
		// A null layerName keeps layer 0 for the state checks.
		int layerIndex = 0;
		if (layerName != null) {
			layerIndex = ToLayerIndex(layerName, animator);
		}
		Debug.Log("layerName: " + layerName + " state name: " + stateName);
		animator.Play(stateName, ToLayerIndex(layerName, animator), normalisedTime);
		AnimatorStateInfo animStateInfo = animator.GetCurrentAnimatorStateInfo(layerIndex);
		// wait for the animation to start playing
		while (!animStateInfo.IsName(stateName)) {
			yield return null;
			animStateInfo = animator.GetCurrentAnimatorStateInfo(layerIndex);
		}
		// loop while playing
		while (animStateInfo.IsName(stateName) && animStateInfo.normalizedTime < 0.9f) {
			yield return null;
			animStateInfo = animator.GetCurrentAnimatorStateInfo(layerIndex);
		}
		// callback
		if (callback != null) {
			Debug.Log("Calling animation onComplete: " + callback.Method.Name);
			callback();
		}
	}
	
	public static void PlayOneShotCallback(this tk2dSpriteAnimator animator, string animName, Action callback, MonoBehaviour attachedTo) {
		attachedTo.StartCoroutine(PlayOneShot2DToolkitCallbackInternal(animator, animName, callback));
	}
	
	private static IEnumerator PlayOneShot2DToolkitCallbackInternal(tk2dSpriteAnimator animator, string animName, Action callback) {
		animator.Play(animName);
		// The first loop covers any frames before the clip reports itself as playing, so the
		// second loop does not end at once.
		while (!animator.IsPlaying(animName)) {
			yield return null;
		}
		while (animator.IsPlaying(animName)) {
			yield return null;
		}
		// callback
		if (callback != null) {
			Debug.Log("Calling animation onComplete: " + callback.Method.Name);
			callback();
		}
	}
}
