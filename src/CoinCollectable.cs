/*
 * Handles a coin pickup. A boost coin gives the player a boost, while a normal coin raises the
 * score and notifies the player. Each kind plays its own particle effect, and the coin is then
 * destroyed.
 */
using UnityEngine;

public class CoinCollectable : Collectable
{
	public bool boostCoin = false;
	public GameObject destroyParticlesPrefab;
	
	protected GameSceneController sceneController;
	protected PlayerController playerController;
	protected ParticleController particleController;
	
	public override void Awake()
	{
		base.Awake();
		// The lookups run once per coin here, not at collection time.
		sceneController = FindObjectOfType<GameSceneController>();
		playerController = FindObjectOfType<PlayerController>();
		particleController = FindObjectOfType<ParticleController>();
	}
	
	protected override void OnCollected(GameObject collectedBy)
	{
		base.OnCollected(collectedBy);
		
		// Boost coins never change the score.
		if (boostCoin)
		{
			if (playerController != null)
			{
				playerController.GiveBoost();
			}
			particleController.CollectBoostCoin(transform.position);
		}
		else
		{
			sceneController.IncrementScore();
			if (playerController != null)
			{
				playerController.OnCoinCollected();
			}
			particleController.CollectCoin(transform.position);
		}
		
		// Destroyed after the particle effect has been spawned at the coin's position.
		Destroy(gameObject);
	}
}
