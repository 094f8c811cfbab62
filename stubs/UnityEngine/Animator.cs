// Stand-in for the Unity engine (UnityEngine.Animator, AnimatorStateInfo): keeps each layer's state and parameters and runs states in game time, moving nothing; not Unity's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string layer, state;
		internal float time;
		public float length;

		// Matches "State" or "Layer.State".
		public bool IsName(string name)
		{
			return state != null && (name == state || name == layer + "." + state);
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
		}
	}

	public class Animator : Behaviour
	{
		// Stand-in data in place of an animator controller: the layer names, and one state per clip, named after it.
		// With no clips listed, any state name plays for one second.
		public string[] layerNames = { "Base Layer" };
		public AnimationClip[] stateClips = new AnimationClip[0];
		public float speed = 1f;
		AnimatorStateInfo[] current;
		string[] pending;
		float[] pendingTime;
		Dictionary<string, float> parameters = new Dictionary<string, float>();

		public int layerCount
		{
			get { return layerNames.Length; }
		}

		public string GetLayerName(int layer)
		{
			return layerNames[layer];
		}

		void Prepare()
		{
			if (current != null && current.Length == layerNames.Length)
				return;
			current = layerNames.Select(n => new AnimatorStateInfo { layer = n }).ToArray();
			pending = new string[layerNames.Length];
			pendingTime = new float[layerNames.Length];
		}

		// Takes effect at the animator's next update, so the state info shows the new state from then on.
		public void Play(string stateName, int layer, float normalizedTime)
		{
			Prepare();
			if (stateClips.Length > 0 && !stateClips.Any(c => c != null && c.name == stateName))
			{
				Debug.LogWarning("Animator.Play: State could not be found: " + stateName);
				return;
			}
			layer = layer < 0 ? 0 : layer;
			pending[layer] = stateName;
			pendingTime[layer] = normalizedTime;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			Prepare();
			return current[layer];
		}

		public void SetFloat(string name, float value)
		{
			parameters = new Dictionary<string, float>(parameters);
			parameters[name] = value;
		}

		protected internal override void EngineUpdate()
		{
			Prepare();
			for (int i = 0; i < current.Length; i++)
			{
				if (pending[i] != null)
				{
					// Negative infinity keeps the time of a state that is already playing, else starts it at 0.
					bool same = pending[i] == current[i].state;
					float t = pendingTime[i];
					AnimationClip c = stateClips.FirstOrDefault(k => k != null && k.name == pending[i]);
					current[i].length = c != null ? c.length : 1f;
					current[i].time = float.IsNegativeInfinity(t) ? (same ? current[i].time : 0f) : t * current[i].length;
					current[i].state = pending[i];
					pending[i] = null;
				}
				else if (current[i].state != null)
					current[i].time += Time.deltaTime * speed;
			}
		}

		protected internal override void EngineCloned(Component source)
		{
			current = null;
		}
	}
}
