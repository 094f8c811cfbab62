// Stand-in for the Unity engine (UnityEngine.AudioSource, AudioClip, AudioListener, AudioRolloffMode): plays clips silently for their length in game time; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic,
		Linear,
		Custom
	}

	public class AudioClip : Object
	{
		public float lengthSeconds = 1f;

		public float length
		{
			get { return lengthSeconds; }
		}
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_audioClip;
		[SerializeField] float m_Volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public float dopplerLevel = 1f;
		public AudioRolloffMode rolloffMode;
		bool playing, paused;
		float position;
		List<float> oneShots = new List<float>(); // time left of each PlayOneShot sound

		public AudioClip clip
		{
			get { return m_audioClip; }
			set
			{
				if (value != m_audioClip)
					Stop();
				m_audioClip = value;
			}
		}

		public float volume
		{
			get { return m_Volume; }
			set { m_Volume = Mathf.Clamp01(value); }
		}

		public float time
		{
			get { return position; }
			set { position = m_audioClip == null ? 0f : Mathf.Clamp(value, 0f, m_audioClip.length); }
		}

		public bool isPlaying
		{
			get { return !paused && (playing || oneShots.Count > 0); }
		}

		// Resumes a paused source; otherwise starts the clip from time (0 unless it was set while stopped).
		public void Play()
		{
			if (paused)
			{
				paused = false;
				return;
			}
			if (m_audioClip == null)
				return;
			if (playing)
				position = 0f;
			playing = true;
			Engine.Log("sound: " + m_audioClip.name);
		}

		public void PlayOneShot(AudioClip oneShot)
		{
			if (oneShot == null)
				return;
			oneShots.Add(oneShot.length);
			Engine.Log("sound: " + oneShot.name);
		}

		public void Stop()
		{
			playing = paused = false;
			position = 0f;
			oneShots.Clear();
		}

		public void Pause()
		{
			paused = playing || oneShots.Count > 0;
		}

		public void UnPause()
		{
			paused = false;
		}

		// Sound runs on unscaled time; only pitch changes its speed.
		protected internal override void EngineUpdate()
		{
			if (paused)
				return;
			float step = Time.unscaledDeltaTime * pitch;
			for (int i = oneShots.Count - 1; i >= 0; i--)
				if ((oneShots[i] -= step) <= 0f)
					oneShots.RemoveAt(i);
			if (!playing || m_audioClip == null)
				return;
			position += step;
			if (position < m_audioClip.length)
				return;
			if (loop && m_audioClip.length > 0f)
				position %= m_audioClip.length;
			else
				playing = false;
			if (!playing)
				position = 0f;
		}

		protected internal override void EngineAwake()
		{
			if (playOnAwake && m_audioClip != null)
				Play();
		}

		protected internal override void EngineCloned(Component source)
		{
			playing = paused = false;
			position = 0f;
			oneShots = new List<float>();
		}
	}
}
