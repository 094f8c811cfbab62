/*
 * Displays the coin count and one slot per collected chest. Coin increments go through a shared
 * static count, and chest completions fill slots in array order and recompute the remaining
 * chests.
 */
using UnityEngine;

public class CoinChestUI : MonoBehaviour {

	public TextMesh coinCountText;
	public GameObject[] emptySlots;
	public GameObject[] filledSlots;
	private int chestCollectedCount;
	
	// Use this for initialization
	public void Start () {
		coinCountText.text = "0";
		for (int i = 0; i < filledSlots.Length; i++)
		{
			filledSlots[i].SetActive(false);
		}
	}
	
	public void IncrementCoinCount()
	{
		GameSceneController.coinCount++;
		SetCoinCountDisplay(GameSceneController.coinCount);
	}
	
	public void SetCoinCountDisplay(int count)
	{
		coinCountText.text = count.ToString();
	}
	
	public void OnChestEventComplete(LandingEvent sender)
	{
		// chestCollectedCount doubles as the index of the next slot to fill.
		filledSlots[chestCollectedCount].SetActive(true);
		chestCollectedCount++;
		// For example, with 4 chest segments and 1 collected, chestRemainingCount becomes 3.
		GameSceneController.chestRemainingCount = LevelSetupData.instance.chestSegmentCount - chestCollectedCount;
	}
}
