/*
 * Shows a red sphere at the object's position while selected.
 */
using UnityEngine;

public class DrawGizmo : MonoBehaviour
{
	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(transform.position, 0.2f);
	}
}
