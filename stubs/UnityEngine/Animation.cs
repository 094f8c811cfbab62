// Stand-in for the Unity engine (UnityEngine.Animation, AnimationState, AnimationClip): legacy animation that keeps clip states and runs them for their length in game time, moving nothing; not Unity's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		/// <summary>
		/// Here length is a plain field that starts at 1; in Unity it is read-only and comes from
		/// the clip's keyframes.
		/// </summary>
		public float length = 1f;
		public float frameRate = 60f;
	}

	public class AnimationState
	{
		internal AnimationClip clip;
		public bool enabled;
		public float time;
		public float speed = 1f;
		public float weight;

		public string name
		{
			get { return clip.name; }
		}

		public float length
		{
			get { return clip.length; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		[SerializeField] AnimationClip[] m_Animations = new AnimationClip[0];
		public bool playAutomatically = true;
		List<AnimationState> states;

		List<AnimationState> States
		{
			get
			{
				if (states == null)
					states = m_Animations.Concat(new[] { clip }).Where(c => c != null).Distinct()
						.Select(c => new AnimationState { clip = c }).ToList();
				return states;
			}
		}

		public AnimationState this[string name]
		{
			get { return States.FirstOrDefault(s => s.name == name); }
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s == null ? null : s.clip;
		}

		public bool isPlaying
		{
			get { return States.Any(s => s.enabled); }
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		// Stops the other clips; a clip that is already playing goes on from where it is.
		public bool Play(string name)
		{
			AnimationState target = this[name];
			if (target == null)
				return false;
			foreach (AnimationState s in States.Where(s => s != target && s.enabled))
				Stop(s);
			target.enabled = true;
			target.weight = 1f;
			return true;
		}

		public void Stop()
		{
			States.ForEach(Stop);
		}

		static void Stop(AnimationState s)
		{
			s.enabled = false;
			s.time = 0f;
		}

		protected internal override void EngineUpdate()
		{
			foreach (AnimationState s in States.Where(s => s.enabled))
			{
				s.time += Time.deltaTime * s.speed;
				// Every clip stops once its time reaches its length, as with wrap mode Once; in
				// Unity a looping clip keeps playing.
				if (s.time >= s.length && s.speed > 0f)
					Stop(s);
			}
		}

		protected internal override void EngineAwake()
		{
			if (playAutomatically)
				Play();
		}

		protected internal override void EngineCloned(Component source)
		{
			states = null;
		}
	}
}
