// Stand-in for the GAF animation plug-in (GAFInternal.Core.GAFBaseClip): plays the named sequences of its serialized data at a fixed frame rate in game time, with triggers and dispatch events.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GAFInternal.Core
{
	public enum GAFWrapMode { Once, Loop }

	/// <summary>A named frame range (frames count from 1, both ends included).</summary>
	[Serializable]
	public class GAFSequence
	{
		public string name;
		public uint startFrame;
		public uint endFrame;
	}

	/// <summary>An event the clip dispatches when it enters a frame, carrying strings.</summary>
	[Serializable]
	public class GAFDispatchEvent
	{
		public uint frame;
		public List<string> data = new List<string>();
	}

	/// <summary>A named part and where it is (pixels, y down; degrees) from a frame on.</summary>
	[Serializable]
	public class GAFPart
	{
		public string name;
		public List<GAFPartKey> keys = new List<GAFPartKey>();
	}

	[Serializable]
	public class GAFPartKey
	{
		public uint frame;
		public Vector2 position;
		public float rotation;
	}

	public abstract class GAFBaseClip : MonoBehaviour
	{
		public float frameRate = 30f;
		public GAFWrapMode wrapMode = GAFWrapMode.Loop;
		public bool playAutomatically = true;
		/// <summary>The clip's sequences; a "Default" one over all frames is added when missing.</summary>
		public List<GAFSequence> sequences = new List<GAFSequence>();
		public List<GAFDispatchEvent> events = new List<GAFDispatchEvent>();
		public List<GAFPart> parts = new List<GAFPart>();

		GAFSequence current;
		uint frame;
		float clock;
		bool playing, enterPending;
		readonly List<KeyValuePair<uint, Action<GAFBaseClip>>> triggers = new List<KeyValuePair<uint, Action<GAFBaseClip>>>();
		readonly List<KeyValuePair<uint, Action<List<string>, GAFBaseClip>>> listeners = new List<KeyValuePair<uint, Action<List<string>, GAFBaseClip>>>();

		public GAFSequence currentSequence
		{
			get
			{
				if (current == null)
					Select(Find("Default"), false);
				return current;
			}
		}

		public uint currentFrameNumber
		{
			get { return currentSequence == null ? 0 : frame; }
		}

		public GAFWrapMode getAnimationWrapMode() { return wrapMode; }

		public void setAnimationWrapMode(GAFWrapMode mode) { wrapMode = mode; }

		/// <summary>Shows the named sequence from its first frame; an unknown name changes nothing.</summary>
		public void setSequence(string name, bool play)
		{
			GAFSequence sequence = Find(name);
			if (sequence == null)
				Debug.Log("GAF: no sequence " + name + " in " + gameObject.name);
			else
				Select(sequence, play);
		}

		/// <summary>Calls back each time playback enters the frame.</summary>
		public void addTrigger(Action<GAFBaseClip> callback, uint frameNumber)
		{
			triggers.Add(new KeyValuePair<uint, Action<GAFBaseClip>>(frameNumber, callback));
		}

		/// <summary>Calls back with the event's strings each time playback enters a frame that carries an event.</summary>
		public void subscribeToDispatchEvent(Action<List<string>, GAFBaseClip> callback, uint frameNumber)
		{
			listeners.Add(new KeyValuePair<uint, Action<List<string>, GAFBaseClip>>(frameNumber, callback));
		}

		GAFSequence Find(string name)
		{
			GAFSequence found = sequences.Find(s => s.name == name);
			if (found == null && name == "Default")
			{
				uint last = 1;
				foreach (GAFSequence s in sequences)
					last = Math.Max(last, s.endFrame);
				foreach (GAFDispatchEvent e in events)
					last = Math.Max(last, e.frame);
				found = new GAFSequence { name = "Default", startFrame = 1, endFrame = last };
				sequences.Add(found);
			}
			return found;
		}

		void Select(GAFSequence sequence, bool play)
		{
			current = sequence;
			frame = sequence.startFrame;
			clock = 0f;
			playing = play;
			enterPending = play;
		}

		protected void Start()
		{
			if (current == null && playAutomatically)
				Select(Find("Default"), true);
		}

		protected void Update()
		{
			if (!playing)
				return;
			if (enterPending)
			{
				enterPending = false;
				Enter();
			}
			clock += Time.deltaTime;
			float step = 1f / frameRate;
			while (playing && clock >= step)
			{
				clock -= step;
				if (frame >= current.endFrame)
				{
					if (wrapMode == GAFWrapMode.Once)
					{
						playing = false;
						break;
					}
					frame = current.startFrame;
				}
				else
					frame++;
				GAFSequence before = current;
				Enter();
				// A callback that changed the sequence restarts the count from its first frame.
				if (current != before)
					break;
			}
			if (playing && wrapMode == GAFWrapMode.Once && frame >= current.endFrame)
				playing = false;
		}

		void Enter()
		{
			uint now = frame;
			foreach (var trigger in triggers.ToArray())
				if (trigger.Key == now)
					trigger.Value(this);
			foreach (GAFDispatchEvent e in events)
				if (e.frame == now)
					foreach (var listener in listeners.ToArray())
						if (listener.Key == now)
							listener.Value(e.data, this);
		}

		/// <summary>The index of a named part; uint.MaxValue when the clip has none by that name.</summary>
		public uint partNameToObjectID(string partName)
		{
			int index = parts.FindIndex(p => p.name == partName);
			if (index < 0)
				Debug.Log("GAF: no part " + partName + " in " + gameObject.name);
			return index < 0 ? uint.MaxValue : (uint)index;
		}

		public GAF.Objects.GAFBakedObject getObject(uint id)
		{
			return id < parts.Count ? new GAF.Objects.GAFBakedObject(this, parts[(int)id]) : null;
		}

		/// <summary>The key of a part in force at the current frame.</summary>
		internal GAFPartKey KeyAt(GAFPart part)
		{
			GAFPartKey best = null;
			foreach (GAFPartKey key in part.keys)
				if (best == null || (key.frame <= frame && key.frame >= best.frame) || (best.frame > frame && key.frame < best.frame))
					best = key;
			return best;
		}
	}
}
