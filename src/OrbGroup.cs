/*
 * Component holding a collected count; its Start does nothing.
 */
using UnityEngine;

public class OrbGroup : MonoBehaviour
{
	protected int collectedCount;

	public void Start ()
	{
		
	}
}
