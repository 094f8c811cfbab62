/*
 * Singleton that drives the player's baked GAF character animation and the carpet Animator. While
 * playAngleBlend is on, Update picks flying sequences from the player's rotation and horizontal
 * speed. A one-off animation through PlayAnim or the collect, collide or arrival methods turns
 * that off until PlayAngleBlend is called again. Animations with a callback run in a coroutine
 * that calls back when the sequence ends, unless another sequence replaced it first.
 */
using UnityEngine;
using System.Collections;
using GAF.Core;

public class PlayerAnimController : MonoBehaviour
{
	public Animator carpetAnim;

	private const float collectCoolDown = 5f;
	private bool playAngleBlend = true;
	private GAFBakedMovieClip anim;
	private PlayerController playerController;
	private float collectCoolDownCounter;
	private static PlayerAnimController instance;
	public static PlayerAnimController Instance { get { return instance; } }
	/// <summary>
	/// Null when no instance is alive, so callers can read it before the controller exists or after
	/// it is gone.
	/// </summary>
	public static GAFBakedMovieClip Anim { get { return instance ? instance.anim : null; } }

	public void Awake()
	{
		if (instance == null)
		{
			instance = this;
			Init();
		} 
		else
		{
			// A second controller removes only this component and leaves the first instance in
			// charge.
			Destroy(this);
		}
	}

	/// <summary>
	/// Clears the static only for the instance it holds, not for a rejected duplicate.
	/// </summary>
	public void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	private void Init()
	{
		playerController = GameObject.FindObjectOfType<PlayerController>();
		anim = Utility.FindChildRecursive(transform, "ss_GRAND_MASTER_KEYPOSE_baked").GetComponent<GAFBakedMovieClip>();
		PlayAngleBlend();
	}

	public void Update()
	{
		carpetAnim.SetFloat("Angle",playerController.CurrentRotation);

		if (playAngleBlend)
		{
			UpdateAngleBlend();
		}

		if (collectCoolDownCounter > 0)
		{
			collectCoolDownCounter -= Time.deltaTime;
		}
	}

	private void UpdateAngleBlend()
	{
		float angle = playerController.CurrentRotation;
		float speed = playerController.Velocity.x;

		// A rotation below -15 dives through a transition into the down loop, and one above 15
		// switches straight to the up loop; anything between levels out.
		if (angle < -15)
		{
			if (!anim.currentSequence.name.Equals("fly_down_-045")
				&& !anim.currentSequence.name.Equals("fly_down_transition"))
			{
				PlayWithCallback("fly_down_transition",delegate()
				{
					anim.setSequence("fly_down_-045",true);
				});
			}
		}
		else if (angle > 15)
		{
			if (!anim.currentSequence.name.Equals("fly_up_045"))
				anim.setSequence("fly_up_045",true);
		}
		else
		{
			// Leaving the dive plays fly_up_transition. It then goes to the fast loop if speed is
			// above initialMaxXVelocity, and otherwise through the slow transition, so a speed
			// exactly equal ends slow.
			if (anim.currentSequence.name.Equals("fly_down_-045"))
			{
				PlayWithCallback("fly_up_transition",delegate()
				{
					if (speed>playerController.initialMaxXVelocity)
						anim.setSequence("fly_fast_000",true);
					else if (speed<=playerController.initialMaxXVelocity)
					{
						PlayWithCallback("fly_slow_transition",delegate()
						{
							anim.setSequence("fly_slow_000",true);
						});
					}
				});
			}

			if ((anim.currentSequence.name.Equals("fly_slow_000")
				|| anim.currentSequence.name.Equals("fly_fast_000")
				|| anim.currentSequence.name.Equals("fly_up_045"))
				)
			{
				// A speed exactly equal to initialMaxXVelocity matches neither branch and keeps
				// the current loop.
				if (speed > playerController.initialMaxXVelocity
					&& !anim.currentSequence.name.Equals("fly_fast_000")
				    && !anim.currentSequence.name.Equals("fly_fast_transition"))
				{
					PlayWithCallback("fly_fast_transition",delegate()
					{
						anim.setSequence("fly_fast_000",true);
					});
				}
				else if (speed < playerController.initialMaxXVelocity
					&& !anim.currentSequence.name.Equals("fly_slow_000")
				    && !anim.currentSequence.name.Equals("fly_slow_transition"))
				{
					PlayWithCallback("fly_slow_transition",delegate()
					{
						anim.setSequence("fly_slow_000",true);
					});
				}
			}
		}
	}

	public void PlayAngleBlend()
	{
		anim.setSequence("fly_slow_000",true);
		playAngleBlend = true;
	}

	public void PlayRandomCollect(System.Action onComplete = null)
	{
		// Collect is skipped during the 5 second cooldown and while the player is diving, so it
		// never cuts into the down transition.
		if (collectCoolDownCounter > 0
			|| (playAngleBlend
			&& (anim.currentSequence.name.Equals("fly_down_-045")
			|| anim.currentSequence.name.Equals("fly_down_transition"))))
			return;

		playAngleBlend = false;
		// Random.Range with int bounds excludes the upper one, so this picks collect_01 to
		// collect_05; PlayCollide picks collide_01 or collide_02 the same way.
		PlayWithCallback("collect_" + Random.Range(1,6).ToString("00"),onComplete);
		collectCoolDownCounter = collectCoolDown;
	}

	public void ArriveAtChest(System.Action onArrivalComplete = null)
	{
		playAngleBlend = false;
		PlayWithCallback("arrive_at_chest", onArrivalComplete);
	}
	
	public void PlayCollide(System.Action onComplete = null)
	{
		playAngleBlend = false;
		PlayWithCallback("collide_" + Random.Range(1,3).ToString("00"),onComplete);
	}

	public static void PlayAnim(string animName, System.Action callBack = null)
	{
		// Requires a live controller; both branches turn off the angle blend, which only
		// PlayAngleBlend turns back on.
		Instance.playAngleBlend = false;

		if (callBack!=null)
		{
			instance.PlayWithCallback(animName, callBack);
		}
		else
		{
			instance.anim.setSequence(animName,true);
		}
	}

	private void PlayWithCallback(string animName, System.Action callBack)
	{
		StartCoroutine(PlayWithCallbackInternal(animName, callBack));
	}
	
	private IEnumerator PlayWithCallbackInternal(string animName, System.Action callBack)
	{
		anim.setSequence(animName,true);
		uint currentFrameNumber = 0;

		// A non-looping sequence is done when it reaches endFrame or its frame number drops below
		// the last one seen. A looping one is watched while currentFrameNumber is at most endFrame
		// minus startFrame.
		while ((anim.getAnimationWrapMode() == GAFInternal.Core.GAFWrapMode.Once
			&& anim.currentFrameNumber < anim.currentSequence.endFrame
			&& anim.currentFrameNumber >= currentFrameNumber)
		       || (anim.getAnimationWrapMode()==GAFInternal.Core.GAFWrapMode.Loop
			&& anim.currentFrameNumber<=anim.currentSequence.endFrame-anim.currentSequence.startFrame
			   ))
		{
			currentFrameNumber = anim.currentFrameNumber;

			if (anim.currentSequence.name != animName)
				yield break;

			yield return null;
		}

		// If a newer animation replaced this one, the callback is dropped, so only the latest
		// request calls back.
		if (anim.currentSequence.name != animName) 
			yield break;

		if (callBack != null)
			callBack();

	}
}
