/*
 * Describes one sound entry: a playable clip with delay and volume, or a container whose named
 * children are chosen in turn. GetDestinationClip resolves a container to one child through
 * AudioManager.GetClip, after dropping children whose filter rejects the given Hashtable and those
 * already played in the current cycle. Played children are tracked by their index in the children
 * list, and the history resets once the last remaining child has been picked.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;


[System.Serializable()]
public class AudioClipDef
{
	private const float EPSILON = 0.000001f;

	public string name;
	public string channel;
	public AudioClip clip;
	public float delay;
	public float volume = 1.0f;
	public string animationClip;
	public int intParam; 
	public bool active = true;
	public List<string> children = new List<string>();
	public string filter;
	public bool enableAddingChildren;
	private Func<Hashtable, bool> filterFunction;

	//sequencing
	public AudioSelectionMode selectionMode;
	public AudioSequenceMode sequenceMode;
	[System.NonSerialized]
	private HashSet<int> playedIndices = new HashSet<int>();
	[System.NonSerialized]
	private bool sequenceComplete = false;
	public Func<Hashtable, bool> Filter
	{
		get { 
			// The filter delegate is built once from the whitespace-stripped filter string and
			// cached.
			if (filterFunction == null && !string.IsNullOrEmpty(filter))
				filterFunction = AudioClipFilters.GetFilter(filter.RemoveWhitespace());
			return filterFunction;
		}
	}
	
	private IEnumerable<string> ApplyFilters(Hashtable filters)
	{
		return children.Where(c => {
			var childClip = AudioManager.GetClip(c); 
			// A child stays if it has no filter or no filter values were passed in.
			return childClip.Filter == null || filters == null || childClip.Filter(filters);
		});
	}
	
	public bool IsContainer { 
		// An entry with no clip and no delay has nothing of its own to play, so it is treated as a
		// container.
		get { return (clip == null && delay < EPSILON); } 
	}

	public bool SequenceComplete { get { return sequenceComplete; } }
	
	public float Duration
	{
		get
		{
			float duration = delay;
			if (clip != null)
			{
				if (!string.IsNullOrEmpty(animationClip))
				{
					var source = AudioManager.GetChannel(channel).GetAudioSource(name);
					var anim = source.GetComponent<Animation>();
					if (anim != null)
					{
						var a = anim.GetClip(animationClip);
						if (a != null)
							duration += Mathf.Max(intParam / a.frameRate + clip.length, a.length);
					}
				}
				else
					duration += clip.length;
			}
			return duration;
		}
	}
	
	public void ResetPlays()
	{
		sequenceComplete = false;
		playedIndices.Clear();
	}
	
	public AudioClipDef GetDestinationClip(Hashtable filters = null)
	{
		if (IsContainer)
		{
			if (SequenceComplete) //reset plays if we have played all
				ResetPlays();
			
			var candidates = ApplyFilters(filters);
			
			if (candidates.Count() > 0)
			{
				// Children with the same name share the index of the first one, so they count as
				// played together.
				var availableItems = candidates.Where(c => !playedIndices.Contains(children.IndexOf(c)));
				// Set when only one child is left, so the pick below ends the cycle and the next
				// call starts afresh.
				sequenceComplete = availableItems.Count() == 1;
				
				if (availableItems.Count() > 0)
				{
					string next = null;
					switch (selectionMode)
					{
					case AudioSelectionMode.Linear:
						next = availableItems.FirstOrDefault();
						break;
					case AudioSelectionMode.Random:
						next = availableItems.RandomElement();
						if (sequenceMode == AudioSequenceMode.Shuffle && playedIndices.Count() > 0)
							playedIndices.Clear ();
						break;
					}
					
					if (!string.IsNullOrEmpty(next))
					{
						playedIndices.Add(children.IndexOf(next));
						return AudioManager.GetClip(next);
					}
				}
			}
			// Also reached when every filtered child has been played but the cycle was not marked
			// complete.
			return null;
		}
		return this;
	}
}
