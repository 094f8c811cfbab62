using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Owns playback for one named channel: plays an AudioQueue clip by clip, each clip driven by
/// TimedAction callbacks ticked in Update.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioQueueManager : MonoBehaviour
{
	public string channel;
	public string[] queued;
	public AudioQueue currentQueue;
	private string currentAudioClip;
	private string currentAnimationClip;
	private float animOffset;
	public int queuePriority = int.MinValue;
	public bool ignoreGlobalTimeScale;

	private bool waitForTrigger;
	private bool paused;


	#region Cached Components
	private Animation cachedAnimation;
	private AudioSource cachedAudioSource;
	#endregion

	protected AudioChannelDef Channel
	{
		get
		{
			return AudioManager.GetChannel(channel);
		}
	}

	public string CurrentAudioClip
	{
		get
		{
			return currentAudioClip;
		}
	}

	public bool IsPlaying
	{
		get
		{
			// A queue counts as playing until Stop clears it, even during a clip's delay or
			// between clips.
			return currentQueue != null;
		}
	}

	public bool Paused
	{
		get
		{
			return paused;
		}
		set
		{
			paused = value;

			// If we have an animation component we will pause the animation using the enabled property,
			// try not to use animation.Stop()/Sample/animation.Blend Frame and animation.rewind.
			if(cachedAnimation != null)
				cachedAnimation.enabled = !paused;

			// If the audio is playing & Paused is true, pause the audio
			// Paused set to false resumes only paused audio, and not while we are waiting for a trigger (waitForTrigger toggles this.)
			if(paused && cachedAudioSource.isPlaying)
				cachedAudioSource.Pause();
			else if(!paused && !waitForTrigger)
				cachedAudioSource.UnPause();
		}
	}

	public void Awake()
	{
		cachedAnimation = GetComponent<Animation>();
		cachedAudioSource = GetComponent<AudioSource>();
	}

	public void Start()
	{
		// take over the channel
		if(Channel != null)
			Channel.RegisterQueueManager(this);
	}

	/// <summary>
	/// Plays the next AudioClipDef in the queue
	/// </summary>
	protected void PlayNext()
	{
		// If we don't have a queue or the queue has gotten to a point where it's done playing, inform the AudioManager that we need to reroute
		// this QueueManager.
		if((currentQueue == null) || (currentQueue.Count() == 0) || currentQueue.NextChannel != channel)
		{
			// Give the queue back to the AudioManager and let it reroute this to another channel if specified
			AudioManager.RouteAudioQueue(currentQueue);

			// if we're not looping stop
			if(!cachedAudioSource.loop)
				Stop(true);
		}
		else
		{
			// Add the play list to the callbacks.  The order is important here because when a timeout occurs (from the previous audio)
			// it will override the current callbacks
			string audioName = currentQueue.Dequeue();
			AudioClipDef audioClip = AudioManager.GetClip(audioName);
			cachedAudioSource.clip = audioClip.clip;
			// Final volume is queue volume times channel volume, e.g. 0.5 * 0.8 = 0.4.
			cachedAudioSource.volume = currentQueue.Volume * Channel.Volume;

			currentAudioClip = audioClip.name;
			currentAnimationClip = audioClip.animationClip;

			Action playClip;
			if(!string.IsNullOrEmpty(currentAnimationClip) && cachedAnimation != null)
			{
				// Holds audio back so that unpausing does not start it before the animation
				// reaches its offset.
				waitForTrigger = true;

				// We find the animation offset by dividing the intParam by the framerate.  The intParam for audio clips that have animations is
				// the frame that the animation is at when the audio should start firing.
				// If the NLA is on (in unity) we can find the offset faster by just getting animation[currentAnimationClip].start
				animOffset = (float)audioClip.intParam / cachedAnimation.GetClip(currentAnimationClip).frameRate;

				playClip = delegate()
				{
					// Start the animation
					cachedAnimation.Play(currentAnimationClip);
				};

				// Add the callback.  We need to do this so that when we come back from a pause state the animation will resume properly as well.
				TimedAction action = new TimedAction(delegate()
				{
					waitForTrigger = false;
					cachedAudioSource.Play();
				}, 1f, audioClip.name, animOffset + audioClip.delay);
				currentQueue.callbacks.Add(action);
			}
			else
			{
				playClip = delegate()
				{
					waitForTrigger = false;
					cachedAudioSource.Play();
				};
			}

			// Add the AudioClip callback
			if(audioClip.delay > Mathf.Epsilon)
			{
				waitForTrigger = true;
				TimedAction action = new TimedAction(playClip, 1f, audioClip.name, audioClip.delay);
				currentQueue.callbacks.Add(action);
			}
			else
			{
				// With no delay the clip (or its animation) starts at once.
				playClip();
			}

			// Add the timer which will iterate onto the next clip in the queue after an AudioClips duration.
			TimedAction next = new TimedAction(PlayNext, 1f, null, audioClip.Duration);
			currentQueue.callbacks.Add(next);
		}
	}

	/// <summary>
	/// Plays the provided queue.
	/// </summary>
	/// <param name="queue">
	/// A <see cref="AudioQueue"/>
	/// </param>
	public void PlayQueue(AudioQueue queue)
	{
		// if we already are playing something just kill the current queue without decaying
		if(currentQueue != null)
		{
			Stop(false);
		}

		// setup the queue and start the play chain
		currentQueue = queue;
		// Priority is copied from the new queue; Update keeps it in step every frame afterwards.
		queuePriority = queue.priority;
		// Snapshot of the remaining clip names, for inspection only.
		queued = currentQueue.ToArray();

		if(cachedAnimation != null)
		{
			cachedAnimation.enabled = true;
			// Rewinds any previous animation so the new clip starts it from the beginning.
			cachedAnimation.Stop();
		}

		PlayNext();
	}

	public void Stop(bool forceNoDecay = false)
	{
		if(cachedAudioSource.isPlaying)
		{
			if(forceNoDecay)
			{
				cachedAudioSource.Stop();
			}
			else
			{
				// The fade-out runs on a separate decay source, so this source is free for the
				// next queue at once.
				DecayAudioSource decaySource = AudioManager.Instance.NextAvailableDecaySource;
				decaySource.StartDecay(cachedAudioSource);
			}
		}

		currentAudioClip = null;
		currentAnimationClip = null;

		if(cachedAnimation != null)
			cachedAnimation.Stop();

		// reset the call backs
		currentQueue = null;
		// Priority goes back to the lowest value so any queue can claim an idle channel.
		queued = null;
		queuePriority = int.MinValue;
	}

	public void Update()
	{
		queuePriority = currentQueue == null ? int.MinValue : currentQueue.priority;

		// need to reset the pitch every frame since the AudioSource resets it.
		if(!ignoreGlobalTimeScale)
			cachedAudioSource.pitch = Time.timeScale;

		if(!paused && currentQueue != null)
		{
			// ToList copies the list because a Tick may call PlayNext, which adds callbacks. Only
			// callbacks for the current clip, or with no key, tick.
			foreach(var callback in currentQueue.callbacks.ToList().Where(t => t.Key == currentAudioClip || string.IsNullOrEmpty(t.Key)))
			{
				callback.Tick();
			}
		}
	}

	public void LateUpdate()
	{
		// if we have an animation clip playing we need to update the audio time to sync with the animation clip
		if(cachedAnimation != null && !string.IsNullOrEmpty(currentAnimationClip))
		{
			var isPlaying = cachedAnimation.IsPlaying(currentAnimationClip);
			if(isPlaying && cachedAudioSource.isPlaying)
			{
				if(cachedAnimation[currentAnimationClip].time >= animOffset)
				{
					// Locks animation time to audio time plus the offset, so both stay in sync
					// even when playback drifts.
					cachedAnimation[currentAnimationClip].time = cachedAudioSource.time + animOffset;
				}
				else
				{
					// wait for the offset to be at the time queued in the AudioClips animOffset parameter
					cachedAudioSource.Stop();
				}
			}
		}

		// update fired status
		if(currentQueue != null)
		{
			// Fired callbacks are removed only after this frame's ticks have finished.
			currentQueue.callbacks.RemoveAll(t => t.fired == true);
		}
	}
}
