/*
 * A target slot in the puzzle. It accepts only a jewel of its own type, tweens the jewel into
 * place, then spawns particles and raises OnJewelPlaced. SpawnWithType sets up the sprite, adds a
 * collider and assigns the JewelPuzzleSlot layer. CanPlaceJewel is the check that gates
 * PlaceJewel.
 */
using UnityEngine;
using System;

public class JewelPuzzleSlot : JewelSlot {	
	public Action OnJewelPlaced;

	public bool showJewelGuide;
	public bool isStaticJewel;
	public JewelType jewelType;

	public GameObject slotParticlesPrefab;
	
	public void SpawnWithType(JewelType jewelType) {
		this.jewelType = jewelType;
		
		if(showJewelGuide) {
			jewelDockSlotRenderer.sprite = this.jewelType.jewelGuideSprite;
		}
		
		jewelDockSlotRenderer.enabled = true;
		
		isHoldingJewel = false;
		
		gameObject.AddComponent<BoxCollider2D>();
		gameObject.layer = LayerMask.NameToLayer("JewelPuzzleSlot");
		
		// Static slots, and any slot set up outside play mode, show the full jewel sprite,
		// replacing the guide sprite.
		if(isStaticJewel || !Application.isPlaying) {
			jewelDockSlotRenderer.sprite = this.jewelType.jewelSprite;
		}
		
	}
	
	public bool CanPlaceJewel(PuzzleJewel jewel) {
		// A static slot never accepts a jewel, and neither does a slot that is already filled.
		if(!isStaticJewel && !isHoldingJewel && jewel.jewelType == jewelType)
			return true;
		
		return false;		
	}
	
	public void PlaceJewel(PuzzleJewel jewel) {
		isHoldingJewel = true;		
		jewel.transform.SetParent(transform, true);
		jewel.GetComponent<BoxCollider2D>().enabled		= false;
		// Disabling both colliders stops the placed jewel from being picked up and stops further
		// drops onto this slot.
		GetComponent<Collider2D>().enabled				= false;
		iTween.MoveTo(jewel.gameObject, iTween.Hash("position", new Vector3(0, 0, -1), "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutCubic, "oncompletetarget", gameObject, "oncomplete", "OnJewelPlaceAnimComplete"));
		iTween.ScaleTo(jewel.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.easeOutCubic));
	}
	
	protected void OnJewelPlaceAnimComplete() {
		jewelDockSlotRenderer.enabled = false;
		// The particles spawn 2 units toward the camera (Vector3.back), in front of the slot.
		Instantiate (slotParticlesPrefab,transform.position + Vector3.back * 2,Quaternion.identity);
		OnJewelPlaced ();
	}
}
