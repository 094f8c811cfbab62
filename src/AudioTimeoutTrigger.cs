using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Counts down delay seconds while enabled, then asks AudioManager to play timeoutAudioID; starts
/// disabled.
/// </summary>
public class AudioTimeoutTrigger : MonoBehaviour
{
	public float delay = 10f;						// The time after which the audio will play in seconds
	public int priority;
	public string timeoutAudioID;					// The audio event that will fire on timeout
	public Dictionary<string, Func<object>> filters = new Dictionary<string, Func<object>>();	// A dictionary { "filter_name" : function_closure } with a value that is used to find the matching audio when we fire
	public List<TimedAction> callbacks = new List<TimedAction>();

	public event Action onTimeoutTrigger;
	public event Action onTimeoutComplete;

	private float counter;
	private bool fired;

	public void Awake ()
	{
		// Stays idle until something enables it; OnEnable then resets the countdown.
		enabled = false;
		// each time we fire we reset the timer so get notified of the reset.
		onTimeoutComplete += Reset;
	}

	/// <summary>
	/// Resets the timeout manager
	/// </summary>
	public void Reset()
	{
		fired = false;
		counter = delay;
	}

	/// <summary>
	/// Fires the timeout manager, looks for a matching audio with all required tags that was passed to the manager and plays it. 
	/// </summary>
    public void Fire()
	{
		if(!fired && !string.IsNullOrEmpty(timeoutAudioID))
		{
            fired = true;
            // Re-arms shared callbacks so they can run again on every timeout.
            callbacks.ForEach(delegate(TimedAction t) { t.fired = false; });
			// The arguments are the callbacks, then name/value pairs that AudioManager uses to
			// pick the matching audio.
			List<object> filterList = new List<object>(callbacks.Cast<object>());

			if(onTimeoutTrigger != null)
				filterList.Add(new TimedAction(onTimeoutTrigger, 0f, null, 0f));

			if(onTimeoutComplete != null)
				filterList.Add(new TimedAction(onTimeoutComplete, 1f, null, 0f));

			foreach(string key in filters.Keys)
			{
				// add the key
				filterList.Add(key);

				// add the value
				filterList.Add(filters[key]());
			}

			AudioManager.Play(timeoutAudioID, priority, filterList.ToArray());
		}
		else
		{
			// A call while already fired, or with no audio ID, only restarts the countdown.
			Reset();
		}
	}

	public void OnEnable()
	{
		Reset();
	}

	public void Update()
	{
		if(!fired)
		{
			counter -= Time.deltaTime;
			if(counter < 0)
				Fire();
		}
	}
}
