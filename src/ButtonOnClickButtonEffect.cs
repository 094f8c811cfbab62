/*
 * Shrinks the object with iTween when pressed and restores its scale on release, cancel or moving
 * outside. A press plays the optional sound at most once per timeout window. On release it reports
 * completion to the base effect once the restoring tween's time has passed.
 */
using UnityEngine;

public class ButtonOnClickButtonEffect : UIBaseButtonEffect
{
	public bool ignoreTimeScale;
	public string audioClip;
	public bool playBetweenLoad;
	
	private bool touching;
	private float amount = 0.9f;
	private float time = 0.2f;
	
	private Vector3 initialScale = Vector3.zero;
	
	private bool canCreateSound = true;
	private float timeout = 0.5f;
	/// <summary>
	/// Counts up from 0 each frame while sounds are blocked; once it reaches timeout (0.5 s), the
	/// next press may play audio again.
	/// </summary>
	private float soundTimeoutCounter;
	
	public Vector3 InitialScale
	{
		get
		{
			return initialScale;
		}
		set
		{
			initialScale = value;
		}
	}
	
	protected void Update()
	{
		if (!canCreateSound)
		{
			soundTimeoutCounter += Time.deltaTime;

			if (soundTimeoutCounter >= timeout)
			{
				canCreateSound = true;
			}
		}
	}
	
	public override void ExecuteTouchBeginEffect()
	{
		if (!touching)
		{
			touching = true;
			
			// Captured on the first press unless it was set through InitialScale, so later presses
			// scale from the original size rather than an already shrunk one.
			if (initialScale == Vector3.zero)
			{
				initialScale = transform.localScale;
			}
			
			if (canCreateSound && !string.IsNullOrEmpty(audioClip))
			{
				if (playBetweenLoad)
				{
					AudioManager.PlayBetweenLoad(audioClip);
				}
				else
				{
					AudioManager.Play (audioClip);
				}
				
				canCreateSound = false;
				soundTimeoutCounter = 0.0f;
			}
			
			iTween.Stop(gameObject);
			iTween.ScaleTo (this.gameObject, iTween.Hash ("scale", initialScale * amount, "time", time, "ignoretimescale", ignoreTimeScale));
		}
	}
	
	public override void ExecuteTouchCancelledEffect()
	{
		touching = false;
		iTween.Stop(gameObject);
		iTween.ScaleTo (this.gameObject, iTween.Hash ("scale", initialScale, "time", time, "ignoretimescale", ignoreTimeScale));
	}
	
	public override void ExecuteTouchMovedOutsideEffect()
	{
		touching = false;
		ExecuteTouchCancelledEffect();
	}
	
	public override void ExecuteTouchMovedInsideEffect()
	{
		iTween.Stop(gameObject);
		iTween.ScaleTo (this.gameObject, iTween.Hash ("scale", initialScale * amount, "time", time, "ignoretimescale", ignoreTimeScale));
	}
	
	public override void ExecuteTouchEndEffect()
	{
		touching = false;
		iTween.Stop (gameObject);
		
		// While time runs, completion is scheduled through Utility.PerformAction after the tween
		// time. With timeScale at 0 it is instead left to iTween's oncomplete, which names
		// OnTouchEndEffectComplete by string.
		if (Time.timeScale > 0.0f)
		{
			iTween.ScaleTo (this.gameObject, iTween.Hash ("scale", initialScale, "time", time, "ignoretimescale", ignoreTimeScale));
			Utility.PerformAction (this, time, OnTouchEndEffectComplete);
		}
		else
		{
			iTween.ScaleTo (this.gameObject, iTween.Hash ("scale", initialScale, "time", time, "ignoretimescale", ignoreTimeScale, "oncomplete", "OnTouchEndEffectComplete"));
		}
	}

	protected override void OnTouchEndEffectComplete ()
	{
		base.OnTouchEndEffectComplete ();
	}
}
