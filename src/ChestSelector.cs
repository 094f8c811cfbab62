/*
 * In both edit and play mode, shows the Floor child when the level floor height is above the
 * parent's y, and the Ariel child otherwise.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ChestSelector : MonoBehaviour
{
	protected void Start()
	{
		GameObject ariel = transform.Find("Ariel").gameObject;
		GameObject floor = transform.Find("Floor").gameObject;
		
		if (LevelSetupData.instance.floorHeight > transform.parent.position.y)
		{
			ariel.SetActive(false);
			floor.SetActive(true);
		}
		else
		{
			floor.SetActive(false);
			ariel.SetActive(true);
		}
	}
}
