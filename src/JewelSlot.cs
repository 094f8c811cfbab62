/*
 * Base for dock and puzzle slots. It holds the filled flag and the slot's SpriteRenderer, which
 * Awake fetches or adds when missing.
 */
using UnityEngine;

public class JewelSlot : MonoBehaviour {
	//two states
	//1) yes jewel 2) no jewel
	
	
	[HideInInspector]public bool isHoldingJewel;
	[HideInInspector]public SpriteRenderer jewelDockSlotRenderer;
	
	protected virtual void Awake() {
		jewelDockSlotRenderer = GetComponent<SpriteRenderer>();
		if(!jewelDockSlotRenderer) {
			jewelDockSlotRenderer = gameObject.AddComponent<SpriteRenderer>();
		}
	}
}
