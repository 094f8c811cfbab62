/*
 * Drives a TransitionController transition from the GameObject's Animation clip. It pauses at the
 * midpoint until TransitionOut is called and reports the end. When _ignoreTimeScale is set,
 * TransitionIn primes the clip's AnimationState by hand and Update advances it with real time, so
 * the transition keeps moving while Time.timeScale is zero; otherwise the Animation plays on its
 * own. The shared animationState links the calls: TransitionIn sets it, the midpoint zeroes its
 * speed, TransitionOut restores it, and in real-time mode the endpoint clears it so Update stops.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class AnimatedTransitionController : TransitionController
{
	
	/// <summary>
	/// animationTimer is the real time in seconds played since TransitionIn in real-time mode;
	/// timeLastFrame is the realtimeSinceStartup of the last step.
	/// </summary>
	protected float animationTimer;
	protected float timeLastFrame;
	protected bool firedMidpoint;

	protected AnimationState animationState;

	public void Update()
	{
		// Only a transition that ignores time scale is stepped here; otherwise the animation plays itself.
		if(animationState == null || !_ignoreTimeScale)
			return;

		// Voodoo to circumvent mechanim animations lacking continuous update mode on inactive gameObjects..
		if (Mathf.Abs(animationState.speed) > Mathf.Epsilon)
		{
			float elapsed = Time.realtimeSinceStartup - timeLastFrame;			
			animationTimer += elapsed;
			// Converts seconds to the 0..1 clip position, e.g. 0.6 s into a 1.2 s clip gives 0.5.
			animationState.normalizedTime = animationTimer / animationState.length;
			
			timeLastFrame = Time.realtimeSinceStartup;

			if (animationState.normalizedTime > 0.5f && !firedMidpoint)
			{
				OnTransitionMidpoint();
			}

			if (animationTimer > GetComponent<Animation>().clip.length)
			{
				OnTransitionEndpoint();
			}
		}
	}

	
	public override void TransitionIn()
	{	
		if(!_ignoreTimeScale)
		{
			GetComponent<Animation>().Play();
			// Kept so that the midpoint can pause it and TransitionOut resume it.
			animationState = GetComponent<Animation>()[GetComponent<Animation>().clip.name];
		}
		else
		{
			animationState = GetComponent<Animation>()[GetComponent<Animation>().clip.name];
			animationState.weight = 1;
			animationState.normalizedTime = 0f;
			animationState.enabled = true;

			animationState.speed = 1f;
			
			timeLastFrame = Time.realtimeSinceStartup;
			
			animationTimer = 0f;

			firedMidpoint = false;
		}
	}
	
	protected override void OnTransitionMidpoint()
	{
		animationState.speed = 0f;
		firedMidpoint = true;
		base.OnTransitionMidpoint ();
	}
	
	public override void TransitionOut()
	{	
		// Resets the frame clock so the time spent paused at the midpoint is not added to
		// animationTimer on the next Update.
		timeLastFrame = Time.realtimeSinceStartup;		
		animationState.speed = 1f;	
	}	
	

	protected override void OnTransitionEndpoint()
	{	
		if (_ignoreTimeScale)
		{
			animationState = null;
		}

		base.OnTransitionEndpoint ();
	}
}
