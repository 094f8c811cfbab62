using UnityEngine;

/// <summary>
/// The end-of-level results overlay. It starts inactive; while it is active the game scene treats
/// the results as showing (no pausing, Back quits).
/// </summary>
public class EndOfLevelOverlayController : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
	}
}
