/*
 * Keeps one music player alive across scene loads through static state. A new instance with the
 * same clip destroys itself so playback carries on, while a different clip destroys the old player
 * and starts over. StopMusic only sets a flag. Update then fades the volume by 3 per second and
 * destroys the player at 0, e.g. from volume 1 in about a third of a second.
 */
using UnityEngine;

public class PersistentMenuMusic : MonoBehaviour 
{
	public AudioClip audioClip;
	public bool loop = true; 
	public float volume = 1f;
	private static PersistentMenuMusic instance;
	private static AudioSource audioInstance;
	private static bool isStoppingMusic;

	public static PersistentMenuMusic Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		if(instance != null && instance != this)
		{
			if (audioClip == instance.audioClip)
			{
				Destroy(gameObject);
				return;
			}
			else
				Destroy(instance.gameObject);
		}

		instance = this;

		audioInstance = GetComponent<AudioSource>();
		if (audioInstance == null)
			audioInstance = gameObject.AddComponent<AudioSource>();

        audioInstance.clip = audioClip;
        audioInstance.loop = loop;
        audioInstance.volume = volume;
        audioInstance.Play();

		// Taking over as the player cancels any pending fade.
		isStoppingMusic = false;

		DontDestroyOnLoad(gameObject);
	}

	public static void PlayMusic(AudioClip audioClip)
	{
		Instance.audioClip = audioClip;
		audioInstance.clip = audioClip;
		audioInstance.Play();
	}

	public static void StopMusic()
	{
		if (instance != null && !isStoppingMusic)
			isStoppingMusic = true;
	}

	public static void PauseMusic()
	{
		if (instance != null)
            audioInstance.Pause();
    }

    public static void UnPauseMusic()
    {
        if (instance != null)
            audioInstance.UnPause();
    }

	public void Update()
	{
		if (instance != null && isStoppingMusic)
		{
			audioInstance.volume -= Time.deltaTime*3;
			if (audioInstance.volume <= 0)
			{                
				Destroy(instance.gameObject);
				audioInstance = null;
				instance = null;
				isStoppingMusic = false;
			}
		}
	}

	public static void ChangeVolume(float volume)
	{
		if (instance != null && audioInstance != null)
		{
			// Setting the field as well keeps the stored volume in step with the source.
			instance.volume = volume;
			audioInstance.volume = volume;
		}
	}
}
