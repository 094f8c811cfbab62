/*
 * Coin path between local nodes that tracks its spawned coins and reports when they are gone.
 * LevelSegment spawns the coins, subscribes OnOrbCollected to each one and passes them in through
 * OrbsSpawned. OnAllCollected plays the player's collect animation and raises
 * AllOrbsCollectedEvent.
 */
using UnityEngine;
using System.Collections.Generic;

public class OrbPath : MonoBehaviour
{
	public Color pathColor = Color.cyan;
	public List<Vector3> nodes = new List<Vector3> () {Vector3.zero, Vector3.zero};
	public bool pathVisible = true;
	public int nodeCount;
	public int orbCount;
	
	/// <summary>
	/// The empty default delegate lets the event be raised with no subscribers.
	/// </summary>
	public event System.Action<OrbPath> AllOrbsCollectedEvent = delegate {};
	
	private Collectable[] orbs;
	
	private void OnDrawGizmos ()
	{
		Vector3[] pathNodes = new Vector3[nodes.Count];

		for (int i = 0; i < nodes.Count; i++) {
			pathNodes [i] = transform.TransformPoint (nodes [i]);
		}

		if (pathVisible && nodes.Count > 0) {
			iTween.DrawPath (pathNodes, pathColor);
		}
		
		float space = 1f / (orbCount - 1);
		
		for (int i = 0; i < orbCount; i++) {
			Vector3 orbPos = transform.TransformPoint (iTween.PointOnPath (nodes.ToArray (), space * i));
			Gizmos.DrawSphere (orbPos, 0.5f);
		}
	}
	
	public void OrbsSpawned (Collectable[] spawnedOrbs)
	{
		orbs = spawnedOrbs;
	}
	
	public void OnOrbCollected ()
	{
		int count = 0;
		// Destroyed Unity objects compare equal to null, so count covers coins still present. With
		// 5 coins and 4 left, the sound call gets 5 and 1.
		for (int i = 0; i < orbs.Length; i++) {
			if (orbs [i] != null) {
				count++;
			}
		}
		
		CoinSoundController.instance.PlayCoinSound (orbCount, orbCount - count);
		
		if (count <= 1) {
			OnAllCollected ();
		}
	}
	
	public void OnAllCollected ()
	{
		PlayerAnimController.Instance.PlayRandomCollect (() => {
			PlayerAnimController.Instance.PlayAngleBlend();
		});
		AllOrbsCollectedEvent (this);
	}
}
