using UnityEngine;

/// <summary>
/// This class is used for audio the is time dependent like effects that last for 10 seconds.  If this class was not used in these instances the audio would be played over and over
/// everytime the scene changed.  To prevent that we use a persistant source that we give control to from the AudioManager and then let it kill itself once the audio is complete.
/// </summary>
public class PersistantAudioKillOnComplete : MonoBehaviour
{
	private AudioSource source;		// The source we load at runtime so that we know there will only ever be one
	private bool	isPlaying;		// Becomes true when the audio is playing

	private void Awake()
	{
		// initialize our global source
		source = gameObject.AddComponent<AudioSource>();
		// Detached and kept across scene loads, so the sound outlives the scene that started it.
		DontDestroyOnLoad(gameObject);
		gameObject.transform.parent = null;
	}

	/// <summary>
	/// we have to do this resolution in the update since unity's API doesn't provide us with a good callback when sounds are complete.
	/// Turn on the PS or listen for a end tag of a particle class that has a callback.  This works just fine and we don't use much CPU
	/// to do it...
	/// </summary>
	public void Play(AudioClip clip)
	{
		source.PlayOneShot(clip);
		isPlaying = true;
	}

	private void Update()
	{
		// The object destroys itself only after Play has been called and the sound has finished.
		if(isPlaying && !source.isPlaying)
			Destroy(gameObject);
	}
}
