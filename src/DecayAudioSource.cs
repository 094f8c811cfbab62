using UnityEngine;

/// <summary>
/// Fades out a copy of another source's playback so the original source can be reused right away.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class DecayAudioSource : MonoBehaviour
{
	public float decayTime = 0.4f;	// the amount of time to take to get from the start volume to 0 in seconds

	private float timer;			// amount of time we've been decaying for
	private float initialVolume;	// volume of the source when we start decaying

	private AudioSource cachedAudioSource;		// To avoid using GetComponent boxing and unboxing every frame we cache the audioSource.

	public void Awake()
	{
		if(cachedAudioSource == null)
		{
			this.cachedAudioSource = GetComponent<AudioSource>();	// the one RequireComponent adds, which AudioManager checks for a free decay source
		}
	}

	/// <summary>
	/// Starts the decay.
	/// </summary>
	public void StartDecay(AudioSource source)
	{
		// set the decay gameobject's position to that of the audio source which is decaying
		transform.position = source.transform.position;

		// set up and kick off decay
		initialVolume = source.volume;
		timer = 0; 
		cachedAudioSource.clip = source.clip;
		// Continues from the same playback position, so the fade has no audible restart.
		cachedAudioSource.time = source.time;
		cachedAudioSource.volume = source.volume;
		cachedAudioSource.dopplerLevel = source.dopplerLevel;
		// Looping is turned off so a looping clip still ends when the fade finishes.
		cachedAudioSource.loop = false;
		cachedAudioSource.Play();

		// Stop the old audio source
		source.Stop();
	}

	/// <summary>
	/// Lerps the volume over the decay time
	/// </summary>
	public void Update()
	{
		// if we are decaying lerp the volume
		if(cachedAudioSource.isPlaying)
		{
			timer += Time.deltaTime;
			// Example: at decayTime 0.4 and timer 0.2, the volume is half of initialVolume.
			cachedAudioSource.volume = Mathf.Lerp(initialVolume, 0f, timer / decayTime);
			if(timer >= decayTime)
			{
				cachedAudioSource.Stop();
				//only stop the audioSource don't detatch the game object since we dynamically created it.
			}
		}
	}
}
