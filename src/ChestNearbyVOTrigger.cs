/*
 * Outside the tutorial, the first trigger entry stops the other voice channels and plays a
 * chest-nearby voice group. The object destroys itself on that first entry in every mode, so it
 * fires only once.
 */
using UnityEngine;

public class ChestNearbyVOTrigger : MonoBehaviour
{
	private AudioSource shimmerChannel;
	private AudioSource shineChannel;
	
	protected void Awake()
	{
		gameObject.layer = LayerMask.NameToLayer("Collidable");
	}
	
	protected void OnTriggerEnter2D(Collider2D other)
	{
		if (!GameSceneController.isTutorial)
		{
			AudioManager.Stop("Shimmer", false);
			AudioManager.Stop("Shine", false);
			AudioManager.Stop("vox", false);
			
			AudioManager.Play("chest_nearby_group");
		}
		
		Destroy(gameObject);
	}
}
