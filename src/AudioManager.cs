/*
 * Keeps one scene-wide audio manager. The first instance to initialise becomes the static instance
 * and sets up the listener, the vox, music and sfx channels and a timeout trigger. Any later
 * instance hands its sceneAudio clips to that instance and disables itself. Most static methods
 * forward to the instance and do nothing, or return null, when there is none. Play turns a clip
 * name into an AudioQueue through AudioQueueConstructor and routes it to the channel of the first
 * queued clip, and clip lookups by name take the last registered entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public partial class AudioManager: MonoBehaviour {
	
	/// <summary>
	/// Returns the temporary trigger while one is set, otherwise the trigger found or added by
	/// ActivateInternal.
	/// </summary>
	public AudioTimeoutTrigger TimeoutTrigger {
	  get { return timeoutTrigger; }
	}

	private AudioTimeoutTrigger timeoutTrigger;
	
	protected bool isActive;
	protected AudioListener sceneListener;
	
	/// <summary>
	/// Guards Initialise so that Awake and any later explicit call run it only once per component.
	/// </summary>
	bool isInitialised = false;

	#region Scene Audio Support
	
	/// <summary>
	/// May hold several entries with the same name. Lookups take the last of them, and
	/// RegisterAudioClips marks older ones inactive.
	/// </summary>
	public List<AudioClipDef> sceneAudio = new List<AudioClipDef>();

	#endregion
	
	private GameObject decayAudioSourcePrefab;
	private HashSet<DecayAudioSource> decayAudioSources = new HashSet<DecayAudioSource>();
	/// <summary>
	/// Reuses the last idle source in the set's enumeration order and makes a new one only when
	/// every source is playing. The first source made is built from scratch and also kept as the
	/// template that later ones are cloned from, so the template is itself part of the pool. Each
	/// new source is parented under the manager.
	/// </summary>
	public DecayAudioSource NextAvailableDecaySource {
		get {
			var s = decayAudioSources
				.Where(d => d.GetComponent<AudioSource>().isPlaying == false)
				.LastOrDefault();
			
			if(s == null) {
				if(decayAudioSourcePrefab == null) {
					decayAudioSourcePrefab = new GameObject();
					decayAudioSourcePrefab.name = "Decay Audio";
					s = decayAudioSourcePrefab.AddComponent<DecayAudioSource>();
				} else {
					var go = Instantiate(decayAudioSourcePrefab);
				  s = go.GetComponent<DecayAudioSource>();
				}
				
				if(s != null) {
					s.transform.parent = transform;
					decayAudioSources.Add(s);
				}
			}
				
			return s;
		}
	}

	public List<AudioChannelDef> channels = new List<AudioChannelDef>();
	public int maxSFXInstances = 25;
	/// <summary>
	/// Other code relies on these indices: 0 is vox, 1 is music, 2 is sfx.
	/// </summary>
	public readonly string[] defaultChannels = { "vox", "music", "sfx" };

	static AudioManager staticInstance = null;
	private AudioTimeoutTrigger savedTimeoutTrigger = null;
	private bool savedTimeoutTriggerEnabledState = false;

	#region interface
	
	public static AudioManager Instance { get { return staticInstance; }}
	
	public void Awake() {
		Initialise();
	}

	/// <summary>
	/// A second instance keeps nothing of its own. Its clips are merged into the existing instance,
	/// its AudioListener is removed so the scene does not end up with two, and it is disabled.
	/// </summary>
	public void Initialise() {
		//	related to multiple instances of scene happening because of OnLevelWasLoaded!
		if(isInitialised)
			return;

		if(staticInstance == null) {
			Debug.Log("Static " + (transform.parent != null ? transform.parent.name : name));
			staticInstance = this;
			ActivateInternal();
		} else if(staticInstance != this) {
			Debug.Log("Static " + (transform.parent != null ? transform.parent.name : name));
		  staticInstance.RegisterAudioClips(sceneAudio);
			
			AudioListener a = GetComponent<AudioListener>();
			if(a != null)
				Destroy(a);
			
			this.enabled = false;
		}
		
		isInitialised = true;
	}
	
	/// <summary>
	/// Channels are cleaned up first. Then the static slot is cleared if this was the instance; for
	/// a secondary instance, its clips are instead removed from the instance they were merged into.
	/// </summary>
	void OnDestroy() {
		foreach(AudioChannelDef c in channels)
		  c.Cleanup();

		if(staticInstance != null) {
		  if(staticInstance == this)
				staticInstance = null;
			else staticInstance.DeregisterAudioClips(sceneAudio);
		}
	}

	/// <summary>
	/// Example: if sceneAudio holds an active "door" and clips brings a "door" that has a clip, the
	/// old entry is set inactive and the new one is appended, so GetClip("door") now returns the
	/// new one. Incoming entries without a clip are still appended but do not deactivate older
	/// ones. Entries with an empty name are dropped.
	/// </summary>
	public void RegisterAudioClips(List<AudioClipDef> clips) {
		var addedKeys = clips
			.Where(x => x.clip != null)
			.Select(x => x.name);
		
		foreach(var c in sceneAudio.Where(c => addedKeys.Contains(c.name)))
			c.active = false;
		
		sceneAudio = sceneAudio.Concat(clips.Where(c => string.IsNullOrEmpty(c.name) == false)).ToList();
	}

	/// <summary>
	/// Only inactive vox entries, such as those superseded in RegisterAudioClips, have their assets
	/// unloaded and are then deregistered.
	/// </summary>
	public void DumpAllInactiveClips() {
		var clips = sceneAudio
			.Where(def => def.active == false && def.channel.Equals("vox"))
			.ToList();
		
		clips.ForEach(def => {
			if(def.clip != null) {
				Debug.Log("Unloading: " + def.clip.name);
				Resources.UnloadAsset(def.clip);
			}
		});

		DeregisterAudioClips(clips);
	}
	
	public static void Deactivate() {
		if(Instance != null)
		  Instance.DeactivateInternal();
	}
	
	public static void Activate() {
		if(Instance != null)
		  Instance.ActivateInternal();
	}

	/// <summary>
	/// Turning music off stops the music channel at once, but turning it back on restarts nothing.
	/// The flag is static, so it holds even with no instance.
	/// </summary>
	public static bool MusicEnabled {
		get {
			return musicEnabled;
		}
		set	{
			if(musicEnabled != value)	{
				musicEnabled = value;
				
				if(musicEnabled == false && Instance != null) {
					Stop(Instance.defaultChannels[1]);
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the last entry with this name, or null when there is none.
	/// </summary>
	public static AudioClipDef GetClip(string clipName) {
	  if(Instance != null)
		  return Instance[clipName].LastOrDefault();
		
		return null;
	}
	
	public static AudioChannelDef GetChannel(string channelName) {
		if(Instance != null)
		  return Instance.Channel(channelName);
		
		return null;
	}
	
	public static void Play(string clipName) {
		Play(clipName, 0);
	}

	/// <summary>
	/// The clip is played on its own new GameObject rather than through a channel; an unknown clip is ignored.
	/// </summary>
	public static void PlayBetweenLoad(string clipName) {
		if(Instance != null && GetClip(clipName) != null) {
			var go = new GameObject(clipName);
			var pk = go.AddComponent<PersistantAudioKillOnComplete>();

			pk.Play(GetClip(clipName).clip);
		}
	}

	/// <summary>
	/// TimedAction arguments become callbacks. The remaining arguments go to iTween.Hash as
	/// alternating key and value pairs and serve as filters when destination clips are chosen.
	/// Example: Play("greet", 0, "mood", "happy", action) yields one callback and a filter table
	/// with key "mood".
	/// </summary>
	public static void Play(string clipName, int priority, params object[] args)	{
		if(Instance != null) {
			var actions = args.OfType<TimedAction>().ToArray();
			args = args.Where(a => !(a is TimedAction)).ToArray();
		  Instance.PlayInternal(clipName, priority, actions, iTween.Hash(args));
		}
	}
	
	public static void RouteAudioQueue(AudioQueue queue) {
		if(Instance != null)
		  Instance.RouteAudioQueueInternal(queue);
	}
	
	public static AudioTimeoutTrigger GetTimeoutTrigger() {
		if(Instance != null)
		  return Instance.TimeoutTrigger;
		
		return null;
	}

	/// <summary>
	/// This method and the next three use Instance without a null check.
	/// </summary>
	public static AudioTimeoutTrigger CreateTemporaryTimeoutTrigger(bool setTempTimeoutTriggerOnCreation = true) {
		return Instance.CreateTemporaryTimeoutTriggerInternal(setTempTimeoutTriggerOnCreation);
	}

	public static void SetTemporaryTimeoutTrigger(AudioTimeoutTrigger tempTimeoutTrigger) {
		Instance.SetTemporaryTimeoutTriggerInternal(tempTimeoutTrigger);
	}

	public static void RestoreTemporaryTimeoutTrigger() {
		Instance.RestoreTemporaryTimeoutTriggerInternal();
	}

	public static bool IsUsingTemporaryTimeoutTrigger() {
		return Instance.IsUsingTemporaryTimeoutTriggerInternal();
	}

	/// <summary>
	/// Only one temporary trigger can exist at a time; a second call logs a warning and returns
	/// null. The new component starts disabled and stays so after being set, until it is enabled,
	/// for example through TimeoutEnabled.
	/// </summary>
	private AudioTimeoutTrigger CreateTemporaryTimeoutTriggerInternal(bool setTempTimeoutTriggerOnCreation) {
		if (IsUsingTemporaryTimeoutTriggerInternal()) {
			Debug.LogWarning("Trying to create a temporary timeout trigger when one is already in use!");
			return null;
		}

		AudioTimeoutTrigger timeoutTrigger = Instance.gameObject.AddComponent<AudioTimeoutTrigger>();

		timeoutTrigger.enabled = false;

		if (setTempTimeoutTriggerOnCreation)
			SetTemporaryTimeoutTriggerInternal(timeoutTrigger);

		return timeoutTrigger;
	}

	/// <summary>
	/// Saves the current trigger and its enabled flag, then disables it so it cannot fire while
	/// swapped out, before making the given trigger current.
	/// </summary>
	private void SetTemporaryTimeoutTriggerInternal(AudioTimeoutTrigger tempTimeoutTrigger) {
		if (IsUsingTemporaryTimeoutTriggerInternal()) {
			Debug.LogWarning("Trying to set a temporary timeout trigger when one is already in use!");
			return;
		}

		savedTimeoutTrigger = TimeoutTrigger;
		savedTimeoutTriggerEnabledState = TimeoutTrigger.enabled;
		savedTimeoutTrigger.enabled = false;

		timeoutTrigger = tempTimeoutTrigger;
	}

	/// <summary>
	/// Destroys the temporary component and puts the saved trigger back with its saved enabled
	/// state. It then clears the saved reference, which is what
	/// IsUsingTemporaryTimeoutTriggerInternal reads. Does nothing when no temporary trigger is set.
	/// </summary>
	private void RestoreTemporaryTimeoutTriggerInternal() {
		if (IsUsingTemporaryTimeoutTriggerInternal()) {
			Destroy(timeoutTrigger);
			timeoutTrigger = savedTimeoutTrigger;
			timeoutTrigger.enabled = savedTimeoutTriggerEnabledState;
			savedTimeoutTrigger = null;
		}
	}

	private bool IsUsingTemporaryTimeoutTriggerInternal() {
		return (savedTimeoutTrigger != null);
	}

	/// <summary>
	/// Acts on whichever trigger is current, temporary or not.
	/// </summary>
	public static void ResetTimeout() {
		if(Instance != null)
			GetTimeoutTrigger().Reset();
	}
	
	public static bool TimeoutEnabled {
		get {
			return Instance != null && GetTimeoutTrigger().enabled;
		}
		set {
			if(Instance != null)
			  GetTimeoutTrigger().enabled = value;
		}
	}

	public static void Stop(string channelName = null, bool instant = false)
	{
		if(Instance != null)
		  Instance.StopInternal(channelName, instant);
	}
	
	public static void ChangeVolume(string channelName, float volume)
	{
		if(Instance != null)
		  Instance.ChangeVolumeInternal(channelName, Mathf.Clamp01(volume));
	}
	
	#endregion
	
	#region internal methods
	
	/// <summary>
	/// Returns every entry with the name, in registration order.
	/// </summary>
	public List<AudioClipDef> this[string clipName] {
		get {
		  return sceneAudio.Where(c => c.name == clipName).ToList();
		}
	}
	
	/// <summary>
	/// Takes the last channel with this name, or null if none matches.
	/// </summary>
	public AudioChannelDef Channel(string channelName) {
		return channels.Where(c => c.name == channelName).LastOrDefault();
	}

	void DeactivateInternal() {
		StopInternal();
		isActive = false;
	}

	/// <summary>
	/// Uses the first AudioListener found in the scene, or adds one here if there is none. Default
	/// channels are added only when no channel of that name exists, so prepared channels keep their
	/// other settings. Even so, music is always set to loop and ignore pause, and sfx always gets
	/// maxSFXInstances.
	/// </summary>
	void ActivateInternal() {
		isActive = true;
		AudioListener[] listeners = FindObjectsOfType(typeof(AudioListener)).Cast<AudioListener>().ToArray();
		if(listeners.Count() == 0) {
			sceneListener = gameObject.AddComponent<AudioListener>();
		} else {
			sceneListener = listeners.First();
		}
		
		foreach(var name in defaultChannels) {
		  if(channels.Where(c => c.name == name).Count() == 0) {
				var channel = new AudioChannelDef(name);
				channels.Add(channel);
			}
		}

		var music = GetChannel(defaultChannels[1]);
		music.loops = true;
		music.ignorePause = true;
		
		var sfx = GetChannel(defaultChannels[2]);
		sfx.maxInstances = maxSFXInstances;

		timeoutTrigger = GetComponent<AudioTimeoutTrigger>();
		if(timeoutTrigger == null)
		  timeoutTrigger = gameObject.AddComponent<AudioTimeoutTrigger>();
	}

	void PlayInternal(string clipName, int priority, TimedAction[] callbacks, Hashtable args) {
		// Ignored while deactivated, for an empty name, or for an unknown clip.
		if(isActive == false || string.IsNullOrEmpty(clipName) || this[clipName].Count() == 0)
			return;

		var q = new AudioQueueConstructor()
			.CreateQueue(clipName, priority, callbacks, args);
		
		RouteAudioQueueInternal(q);
	}

	void RouteAudioQueueInternal(AudioQueue queue) {
		if(isActive == false || queue == null || queue.Count() == 0)
			return;
		
		// The channel comes from the first clip in the queue only.
		var channel = GetChannel(queue.NextChannel);
		if(channel != null)
			channel.PlayQueue(queue);
		else Debug.Log("Could not get channel!");
	}

	/// <summary>
	/// A null or empty name stops every channel.
	/// </summary>
	void StopInternal(string channelName = null, bool instant = false) {
		if(string.IsNullOrEmpty(channelName) == false)	{
			var channel = GetChannel(channelName);
			if(channel != null)
				channel.StopAll(instant);
		} else {
			foreach(AudioChannelDef channel in channels) {
			  if(channel != null)
			    channel.StopAll(instant);
			}
		}
	}

	void ChangeVolumeInternal(string channelName, float volume)
	{
		if(string.IsNullOrEmpty(channelName) == false)
		{
			var channel = GetChannel(channelName);
			if(channel != null)
				channel.Volume = volume;
		}
		else
		{
			foreach(AudioChannelDef channel in channels)
				channel.Volume = volume;
		}
	}
	
	#endregion
	#region user controllable volume sliders ////////////////////////////////
	
	/// <summary>
	/// Calls the internal method directly, so the value is not clamped the way ChangeVolume clamps
	/// it.
	/// </summary>
	public void SetVoxVolume(float val) {
		ChangeVolumeInternal(defaultChannels[0], val);
	}
	
	public void SetMusicVolume(float val) {
		ChangeVolumeInternal(defaultChannels[1], val);
	}
	///////////////////////////////////////////////////////////////////////////
	#endregion
	
	private static bool musicEnabled = true;
}
