using UnityEngine;

/// <summary>
/// Marks the end of a level, after the loop-the-loop. The level ends once: when the loop finishes,
/// or when the player reaches this object's trigger in a level without a loop. The player then
/// stops taking input and the scene shows its results.
/// </summary>
public class EndOfLevel : MonoBehaviour
{
	private bool levelEnded;

	public void OnLoopTheLoopComplete()
	{
		EndLevel();
	}

	protected void OnTriggerEnter2D(Collider2D other)
	{
		if (other.GetComponent<PlayerController>() != null)
			EndLevel();
	}

	private void EndLevel()
	{
		if (levelEnded)
			return;

		levelEnded = true;

		PlayerController player = FindObjectOfType<PlayerController>();
		if (player != null)
			player.OnEndOfLevel();

		GameSceneController sceneController = FindObjectOfType<GameSceneController>();
		if (sceneController != null)
			sceneController.OnEndOfLevel();
	}
}
