/*
 * Places one level component inside a segment. InstantiateObject asks LevelSetupData for a prefab
 * that matches the slot's component index and parent segment, spawns it under the slot and mirrors
 * its positions by orientation. Updated reapplies a changed orientation, and DestroyInstance
 * removes the spawned object.
 */
using UnityEngine;

public class LevelComponentSlot : MonoBehaviour
{

	public int index;
	public string id;
	/// <summary>
	/// This field hides the inherited Component.name, so code that reads name through a
	/// LevelComponentSlot reference sees this string, not the GameObject name.
	/// </summary>
	public string name;
	public Color colour;
	public Vector3[] points;
	public Vector3 orientation = Vector3.one;
	public int parentSegmentIndex;

	private GameObject instantiatedInstance;
	private Vector3 previousOrientation;

	public void Updated ()
	{
		if (instantiatedInstance != null) {

			Vector3 prevOri = Vector3.one;

			// prevOri turns each axis of the last orientation below 1 into -1, and multiplying by
			// it undoes an earlier mirror before the new orientation applies. The z axis is never
			// reset this way.
			if (previousOrientation.x < 1f) {
				prevOri.x = -1f;
			}

			if (previousOrientation.y < 1f) {
				prevOri.y = -1f;
			}

			Transform[] tfList = instantiatedInstance.GetComponentsInChildren<Transform> ();

			for (int i = 0; i < tfList.Length; i++) {
				tfList [i].localPosition = Utility.Multiply (Utility.Multiply (tfList [i].localPosition, prevOri), orientation);
			}

			previousOrientation = orientation;
		}
	}

	protected void OnDrawGizmos ()
	{
		Gizmos.color = colour;
		DrawShape ();
	}

	public void InstantiateObject ()
	{
		if (instantiatedInstance != null) {
			DestroyImmediate (instantiatedInstance);
		}

		GameObject prefab = LevelSetupData.instance.GetGameObjectForComponent (index, parentSegmentIndex);

		if (prefab != null) {
			instantiatedInstance = Instantiate (prefab, transform.position, Quaternion.identity);

			// The spawned object keeps the slot's x and y but takes the depth of layer 1.
			instantiatedInstance.transform.position = new Vector3 (transform.position.x, transform.position.y, LayerHelper.LayerDepth (1));
			instantiatedInstance.transform.SetParent (transform);

			previousOrientation = orientation;

			if (orientation != Vector3.one) {
				Transform[] tfList = instantiatedInstance.GetComponentsInChildren<Transform> ();

				for (int i = 0; i < tfList.Length; i++) {
					tfList [i].localPosition = Utility.Multiply (tfList [i].localPosition, orientation);
				}
			}
		}
	}

	public void DestroyInstance ()
	{
		// instantiatedInstance is private and not serialized, so after a reload it can be null
		// while the spawned child still exists; the LevelPrefab marker finds that child.
		if (instantiatedInstance == null && GetComponentInChildren<LevelPrefab> () != null) {
			instantiatedInstance = GetComponentInChildren<LevelPrefab> ().gameObject;
		}

		if (instantiatedInstance != null) {
			DestroyImmediate (instantiatedInstance);
		}
	}

	private void DrawShape ()
	{
		if (points == null || points.Length == 0 || name == "OrbPath") {
			return;
		}

		for (int i = 0; i < points.Length - 1; i++) {
			Gizmos.DrawLine (Utility.Multiply (points [i], orientation) + transform.position, Utility.Multiply (points [i + 1], orientation) + transform.position);
		}

		Gizmos.DrawLine (Utility.Multiply (points [points.Length - 1], orientation) + transform.position, Utility.Multiply (points [0], orientation) + transform.position);
	}
}
