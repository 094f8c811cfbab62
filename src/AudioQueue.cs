/*
 * Holds the ordered clip names chosen for one play request. It sums their durations as they are
 * added and sets TimedAction times from them. Enqueue and Dequeue hide the Queue<string> methods,
 * so calls through a Queue<string> reference skip this bookkeeping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class AudioQueue: Queue<string> {

	public int priority;
	
	private float duration;
	
	public List<TimedAction> callbacks = new List<TimedAction>();
	
  private bool final;

	private float volume;

	#region ctor ///////////////////////////////////////////////
	
	public AudioQueue(int priority = 0, TimedAction[] callbacks = null) : base() {
		this.priority = priority;
			
		if(callbacks != null)	
		  this.callbacks.AddRange(callbacks);
	}
	
	#endregion ctor ////////////////////////////////////////////////////////
	#region properties //////////////////////////////////////////////////////
	
	public float Duration	{
		get {
			return duration;
		}
	}

	public float Volume {
		get {
			return volume;
		}
	}

	#endregion properties ///////////////////////////////////////////////////
	#region internal
	
	/// <summary>
	/// Ignored after Finalise. A callback keyed to this clip gets that clip's own length, which its
	/// Time setter then scales by its normalized time.
	/// </summary>
	public new void Enqueue(string item) {
		if(final)
			return;
		
		var clip = AudioManager.GetClip(item);
		var t = clip.Duration;
		duration = duration + t;
		
		foreach(var c in callbacks.Where(a => a.Key == item))
			c.Time = t;
		
		base.Enqueue(item);
	}
	
	public new string Dequeue() {
		var key = base.Dequeue();
		var clip = AudioManager.GetClip(key);

		// Volume reflects the clip most recently dequeued.
		volume = clip.volume;

		return key;
	}
	
	public string NextChannel {
		get {
		  // Peek throws on an empty queue, so callers check Count first, as
		  // RouteAudioQueueInternal does.
		  var key = this.Peek();
			var clip = AudioManager.GetClip(key);
		  return clip.channel;
		}
	}

	/// <summary>
	/// Callbacks with no key are timed against the whole queue. Example: with clips of 2 and 3
	/// seconds and a normalized time of 0.5, Time becomes 5 × 0.5 = 2.5.
	/// </summary>
	public void Finalise() {
		final = true;

		foreach(var t in callbacks.Where(t => string.IsNullOrEmpty(t.Key)))
			t.Time = duration;
	}

	#endregion internal ///////////////////////////////////////////////////////
}
