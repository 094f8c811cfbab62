using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The other half of AudioManager: taking back clips that RegisterAudioClips added.
/// </summary>
public partial class AudioManager
{
	/// <summary>
	/// The inverse of RegisterAudioClips: the given definitions are removed, and for each removed
	/// name the newest remaining definition becomes active again, since lookups now reach it.
	/// </summary>
	public void DeregisterAudioClips(List<AudioClipDef> clips)
	{
		sceneAudio = sceneAudio.Where(c => !clips.Contains(c)).ToList();

		foreach (var name in clips.Select(c => c.name).Distinct())
		{
			var current = sceneAudio.LastOrDefault(c => c.name == name);
			if (current != null)
				current.active = true;
		}
	}
}
