/*
 * Serializable holder for an array of track waypoints.
 */
using UnityEngine;

[System.Serializable]
public class TrackPathData 
{
	public TrackWaypoint[] waypoints;
}
