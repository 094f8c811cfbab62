/*
 * Marks a menu slot with slot and row numbers, drawn as a red sphere when selected.
 */
using UnityEngine;

public class MenuSlot : MonoBehaviour 
{
	public int slotNumber;
	public int rowNumber;

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(transform.position, 0.2f);
	}
}
