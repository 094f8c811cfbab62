/*
 * Easing curves that turn elapsed time over a duration into progress that starts and ends slowly.
 */
using UnityEngine;

public class EasingUtility
{
	// Quadratic easing in/out
	public static float QuadInOut(float currentTime, float duration)
	{
		if (currentTime < 0)
			return 0;
		
		if (currentTime > duration)
			return 1;
		
		// Time is now in half-durations; e.g. 0.25 of 1 gives 0.5 and a result of 0.125, and 0.75
		// gives 0.875.
		currentTime /= duration * 0.5f;
		
		if (currentTime < 1f)
			return 0.5f * currentTime * currentTime;
		
		currentTime = currentTime - 1f;
		
		return -0.5f * (currentTime * ( currentTime - 2f ) - 1f);
	}

	public static float SineInOut(float currentTime, float duration)
	{
		return -0.5f*(Mathf.Cos(Mathf.PI*currentTime/duration)-1f);
	}
}
