/*
 * Plays a sound named by dispatch events from a GAF baked movie clip. Awake subscribes the single
 * EventHandler to thirteen fixed event IDs on the clip. Each event then plays the first string it
 * carries through AudioManager.
 */
using System.Collections.Generic;
using UnityEngine;
using GAF.Core;
using GAF.Objects;
using GAFInternal.Core;

/// <summary>
/// This makes sure the GetComponent call in Awake finds a clip.
/// </summary>
[RequireComponent(typeof(GAFBakedMovieClip))]
public class PetAudioEventHandler : MonoBehaviour
{
    private GAFBakedMovieClip movieClip;

	protected void Awake ()
	{
	    movieClip = GetComponent<GAFBakedMovieClip>();

        // timid
        movieClip.subscribeToDispatchEvent(EventHandler, 140);

        // scared
        movieClip.subscribeToDispatchEvent(EventHandler, 163);

        // good carpet 1
        movieClip.subscribeToDispatchEvent(EventHandler, 252);

        // good carpet 2
        movieClip.subscribeToDispatchEvent(EventHandler, 278);

        // combo 1
        movieClip.subscribeToDispatchEvent(EventHandler, 373);

        // combo 2
        movieClip.subscribeToDispatchEvent(EventHandler, 627);

        // combo 3
        movieClip.subscribeToDispatchEvent(EventHandler, 683);

        // combo 4
        movieClip.subscribeToDispatchEvent(EventHandler, 1326);

        // combo 5
        movieClip.subscribeToDispatchEvent(EventHandler, 1341);

        // raven 1
        movieClip.subscribeToDispatchEvent(EventHandler, 1616);

        // raven 2
        movieClip.subscribeToDispatchEvent(EventHandler, 1631);

        // remote 1
        movieClip.subscribeToDispatchEvent(EventHandler, 1950);

        // remote 2
        movieClip.subscribeToDispatchEvent(EventHandler, 1965);
	}
	
	public void EventHandler(List<string> stringList, GAFBaseClip baseClip)
	{
	    // Events with a null or empty string list are ignored, and any strings after the first are
	    // not used.
	    if (stringList != null && stringList.Count > 0)
	    {
	        AudioManager.Play(stringList[0]);
	    }
	}
}
