/*
 * One slot in the dock. When empty it shows the type's slot sprite. When filled it creates a child
 * "Jewel" object carrying the jewel sprite, a PuzzleJewel and a BoxCollider2D that starts
 * disabled. It follows the jewel leaving and coming back through PuzzleJewel's events, switching
 * isHoldingJewel and the slot renderer to match.
 */
using UnityEngine;

public class JewelDockSlot : JewelSlot {
	private GameObject jewelGo;
	private PuzzleJewel puzzleJewel;	
	private BoxCollider2D boxCollider;
	private JewelType jewelType;

	public void SpawnWithType(JewelType jewelType, bool spawnWithJewel = true) {
		this.jewelType 				= jewelType;
		jewelDockSlotRenderer.sprite	= this.jewelType.jewelSlotSprite;
        if (spawnWithJewel) {
            SpawnJewel();
        }
	}
	
	public void AllowInteraction() {
		// boxCollider is only set by SpawnJewel, so this does nothing for a slot created without a
		// jewel.
		if(boxCollider != null)
			boxCollider.enabled 		= true;
	}

	private void SpawnJewel() {
		jewelGo 						= new GameObject("Jewel");
		jewelGo.transform.parent 		= transform;
		jewelGo.transform.localPosition = new Vector3(0, 0, -1);
		jewelGo.transform.localRotation = Quaternion.identity;
		jewelGo.transform.localScale 	= Vector3.one;
		
		SpriteRenderer jewelSpriteRenderer 	= jewelGo.AddComponent<SpriteRenderer>();
		jewelSpriteRenderer.sprite 			= jewelType.jewelSprite;
		
		puzzleJewel 						= jewelGo.AddComponent<PuzzleJewel>();
		boxCollider							= jewelGo.AddComponent<BoxCollider2D>();
		boxCollider.enabled					= false;
		
		puzzleJewel.OnJewelRemoved 			+= OnJewelRemoved;
		puzzleJewel.OnJewelReturned 		+= OnJewelReturned;
		
		puzzleJewel.jewelType 				= jewelType;

		isHoldingJewel 						= true;
		
		jewelDockSlotRenderer.enabled 		= false;
		
	}
	
	private void OnJewelRemoved() {
        AudioManager.Play("jewel_pickup_sfx");

        isHoldingJewel 				 = false;
		jewelDockSlotRenderer.enabled = true;
		// The removed jewel is moved under the dock so it no longer follows this slot.
		// Unsubscribing prevents repeated removal handling until OnJewelReturned subscribes again.
		jewelGo.transform.parent 	 = transform.parent;
		puzzleJewel.OnJewelRemoved 	-= OnJewelRemoved;
	}
	
	private void OnJewelReturned() {
		isHoldingJewel = true;
		jewelDockSlotRenderer.enabled = false;
        // With worldPositionStays set to true the jewel keeps its current world position, and its
        // local scale is reset to 1 under the slot.
        jewelGo.transform.SetParent(transform, true);
        jewelGo.transform.localScale = Vector3.one;
		puzzleJewel.OnJewelRemoved += OnJewelRemoved;
	}
}
