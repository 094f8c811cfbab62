/*
 * A base transition that fires its midpoint event on TransitionIn and its endpoint event on
 * TransitionOut, straight away. Subclasses can override these methods to add delay.
 */
using UnityEngine;

public class TransitionController : MonoBehaviour {
	
	public event System.Action onTransitionMidpoint;
	public event System.Action onTransitionEndpoint;
	
	protected bool _ignoreTimeScale;
	public bool IgnoreTimeScale {
		get { return _ignoreTimeScale; }
		set { _ignoreTimeScale = value; }
	}
	
	public virtual void TransitionIn () {
		Debug.Log("Transition - TransitionIn.");
		OnTransitionMidpoint();
	}
	
	protected virtual void OnTransitionMidpoint () {
		Debug.Log("Transition - OnTransitionMidpoint.");
		if (onTransitionMidpoint != null) {
			onTransitionMidpoint();
			// Clearing after invoking makes each subscription fire only once, so callers must
			// subscribe again for each transition.
			onTransitionMidpoint = null;
		}
	}
	
	public virtual void TransitionOut () {
		Debug.Log("Transition - TransitionOut.");
		OnTransitionEndpoint();
	}
	
	protected virtual void OnTransitionEndpoint () {
		Debug.Log("Transition - OnTransitionEndpoint.");
		if (onTransitionEndpoint != null) {
			onTransitionEndpoint();
			onTransitionEndpoint = null;
		}
	}
}
