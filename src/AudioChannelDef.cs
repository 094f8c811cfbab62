/*
 * Manages a named pool of AudioQueueManager sources that share one volume, loop and pause setting.
 * GetAudioSource picks a source for a queue by priority: first a limited reuse of sources already
 * playing the same clip, then the last idle one, then a new one while under maxInstances, and
 * otherwise a random source to overwrite. New sources are built from scratch only for the first
 * instance and cloned from it after that. The volume setter rescales every source in place, so
 * per-source differences are kept.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

[System.Serializable()]
public class AudioChannelDef
{
	public string name;
	public int maxInstances = 1;
	public bool loops;
	public bool ignorePause;
	public float volume = 1.0f;
	public List<AudioQueueManager> audioSources = new List<AudioQueueManager>();
	
	private GameObject prefab;
	
	/// <summary>
	/// Sources are scaled by the ratio of new to old volume, e.g. old 0.5, new 1.0 turns a source
	/// at 0.4 into 0.8. When the old volume is 0 the ratio cannot be formed, so the new value is
	/// set outright.
	/// </summary>
	public float Volume { 
		get { return volume; } 
		set
		{
			foreach (AudioQueueManager a in audioSources)
			{
				if (volume == 0)
					a.GetComponent<AudioSource>().volume = value;
				else
					a.GetComponent<AudioSource>().volume *= value / volume;
			}
			volume = value;
		}
	}

	public AudioChannelDef(string name)
	{
		this.name = name;
	}
	
	public void RegisterQueueManager(AudioQueueManager manager)
	{
		// Loop is applied before the capacity check, so a manager that is then destroyed has been
		// set too. Registering the same manager twice adds nothing.
		manager.GetComponent<AudioSource>().loop = loops;
		
		if (!audioSources.Contains(manager))
		{
			if (audioSources.Count() >= maxInstances)
				Object.Destroy(manager);
			else
				audioSources.Add(manager);
		}
	}
	
	public void Cleanup()
	{
		foreach (AudioQueueManager a in audioSources)
		{
			if (a != null)
				Object.Destroy(a.gameObject);
		}
	}

	public void PlayQueue(AudioQueue queue)
	{
		// The first clip in the queue decides source selection, so same-clip reuse applies to it
		// only.
		string initial_clip = queue.Peek();
		AudioQueueManager destination = GetAudioSource(queue.priority, initial_clip);
		if (destination != null)
			destination.PlayQueue(queue);
	}
	
	public void StopAll(bool instant = false)
	{
		foreach (AudioQueueManager a in audioSources)
			a.Stop(instant);
	}
	
	private AudioQueueManager CreateAudioSource()
	{
		AudioQueueManager mgr;
		
		if (audioSources.Count() == 0)
		{
			//create an audio source
			GameObject go = new GameObject();
			AudioManager manager = (AudioManager)Object.FindObjectOfType(typeof(AudioManager));
			go.transform.position = manager.transform.position;
			
			AudioSource source = go.AddComponent<AudioSource>();
			source.rolloffMode = AudioRolloffMode.Linear;
			source.playOnAwake = false;
			source.dopplerLevel = 0;
			source.loop = loops;

			mgr = go.AddComponent<AudioQueueManager>();
			mgr.ignoreGlobalTimeScale = ignorePause;
			mgr.channel = name;
		}
		else
		{
			//clone an existing source
			GameObject go = Object.Instantiate(audioSources.First().gameObject);
			mgr = go.GetComponent<AudioQueueManager>();
		}
		// The count is taken before the caller adds the new source, so a channel named "sfx" with
		// one source names the new one "sfx02".
		mgr.name = string.Format("{0}{1:00}", name, audioSources.Count() + 1);
		return mgr;
	}
	
	public AudioQueueManager GetAudioSource(string clipName = null)
	{
		// With int.MaxValue as the priority, every source whose queuePriority is below it is a
		// candidate.
		return GetAudioSource(int.MaxValue, clipName);
	}
	
	public AudioQueueManager GetAudioSource(int priority, string clipName = null)
	{
		// Only sources busy with a strictly lower priority can be taken over, so equal or higher
		// priority playback is never a candidate.
		IEnumerable<AudioQueueManager> candidates = audioSources.Where(s => s.queuePriority < priority);
		if (maxInstances > 1 && !string.IsNullOrEmpty(clipName))
		{
			AudioClipDef acd = AudioManager.GetClip(clipName);
			IEnumerable<AudioQueueManager> matchingClips = candidates.Where(s => s.CurrentAudioClip == clipName);
			// intParam caps how many sources may play the same clip at once: with intParam 2 and
			// two candidates already on that clip, one of them is reused instead of starting a
			// third.
			if (matchingClips.Count() >= acd.intParam)
				return matchingClips.RandomElement();
		}
		
		// The last idle candidate is taken, which is the most recently registered free source.
		AudioQueueManager destination = candidates.Where(s => s.IsPlaying == false).LastOrDefault();

		//no free sources available, so create things
		if (destination == null)
		{
			if (audioSources.Count() < maxInstances)
			{
				//instantiate a new audio source, as we have room
				destination = CreateAudioSource();
				audioSources.Add(destination);
			}
			else
			{
				//all sources full up, overwrite a random candidate source
				destination = candidates.RandomElement();
			}
		}
		
		
		return destination;		
	}
}
