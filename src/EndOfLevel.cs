using UnityEngine;

/// <summary>
/// Marks the end of a level, after the loop-the-loop: when the loop finishes, the player stops
/// taking input and the scene shows its results.
/// </summary>
public class EndOfLevel : MonoBehaviour
{
	public void OnLoopTheLoopComplete()
	{
		FindObjectOfType<PlayerController>().OnEndOfLevel();
		FindObjectOfType<GameSceneController>().OnEndOfLevel();
	}
}
