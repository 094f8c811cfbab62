/*
 * Builds an AudioQueue by walking a clip's tree depth first, using itself as the stack of open
 * clip names, each paired with an index. The filters passed in go to every clip's
 * GetDestinationClip to pick the child to follow.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class AudioQueueConstructor: Stack<KeyValuePair<string, int>> {
	
	private Hashtable filters;
	
	public AudioQueue CreateQueue(string firstClip, int priority, TimedAction[] callbacks, Hashtable filters) {
	  this.filters = filters;	
			
	  var queue = new AudioQueue(priority, callbacks);
		
	  return MoveDown(queue, new KeyValuePair<string, int>(firstClip, 0));
	}

	/// <summary>
	/// A clip whose destination is itself is a playable leaf and is enqueued. A null destination
	/// ends this branch, and any other child is descended into.
	/// </summary>
	protected AudioQueue MoveDown(AudioQueue queue, KeyValuePair<string, int> call) {
	  Push(call);
			
		var parent = AudioManager.GetClip(call.Key);
		
		var child = parent.GetDestinationClip(filters);
		
	  if(child == null)	// no more children
		  return MoveUp(queue);
	  
		if(child.name == call.Key) { // I located the auido to play, so play it and move up.
		  queue.Enqueue(call.Key);
			return MoveUp(queue);
		}
		
		return MoveDown(queue, new KeyValuePair<string, int>(child.name, child.children.IndexOf(child.name)));
	}

	/// <summary>
	/// An empty stack means the walk is done, so the queue is finalised. A Group container whose
	/// sequence is not complete is pushed again with its index raised by one, so its next child is
	/// resolved. That loop ends only once SequenceComplete reports true.
	/// </summary>
	protected AudioQueue MoveUp(AudioQueue queue) {
		if(this.Count() == 0) {
			queue.Finalise();
			return queue; // base condition! all finished!
		}
	  
		var call = Pop();
		var clip = AudioManager.GetClip(call.Key);
		
		if(clip.IsContainer && clip.sequenceMode == AudioSequenceMode.Group && clip.SequenceComplete == false)
		{
			var nextChild = new KeyValuePair<string, int>(call.Key, (call.Value + 1));
			return MoveDown(queue, nextChild);
		}
			 
		return MoveUp(queue);
	}
}
