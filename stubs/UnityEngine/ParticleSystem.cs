// Stand-in for the Unity engine (UnityEngine.ParticleSystem): counts particles born and dying in game time, drawing nothing; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public float startLifetime = 5f;
		public float emissionRate = 10f;
		bool emitting;
		float time, toEmit;
		List<float> particles = new List<float>(); // time left of each living particle

		// As in Unity, Play, Stop and IsAlive also act on the particle systems in the children.
		public void Play()
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
			{
				if (!p.emitting)
					p.time = 0f;
				p.emitting = true;
			}
		}

		public void Stop()
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
				p.emitting = false;
		}

		public bool IsAlive()
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
				if (p.emitting || p.particles.Count > 0)
					return true;
			return false;
		}

		public void Emit(int count)
		{
			for (int i = 0; i < count; i++)
				particles.Add(startLifetime);
		}

		protected internal override void EngineUpdate()
		{
			float dt = Time.deltaTime;
			for (int i = particles.Count - 1; i >= 0; i--)
				if ((particles[i] -= dt) <= 0f)
					particles.RemoveAt(i);
			if (!emitting)
				return;
			toEmit += emissionRate * dt;
			Emit((int)toEmit);
			toEmit -= (int)toEmit;
			time += dt;
			if (time >= duration && !loop)
				emitting = false;
			else if (time >= duration)
				time %= duration;
		}

		protected internal override void EngineAwake()
		{
			if (playOnAwake)
			{
				emitting = true;
				time = 0f;
			}
		}

		protected internal override void EngineCloned(Component source)
		{
			emitting = false;
			particles = new List<float>();
		}
	}
}
