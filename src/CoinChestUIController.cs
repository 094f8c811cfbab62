/*
 * Shows exactly one of several chest UIs, picked by the level's chest count, and forwards score
 * increments to it.
 */
using UnityEngine;

public class CoinChestUIController : MonoBehaviour {

	public CoinChestUI[] coinChestUis;
	[HideInInspector]
	public CoinChestUI activeCoinChestUi;
	
	public void Awake()
	{
		// Every UI is hidden first so that only the one chosen in Start becomes visible.
		for (int i = 0; i < coinChestUis.Length; i++)
		{
			coinChestUis[i].gameObject.SetActive(false);
		}
	}
	
	// Use this for initialization
	public void Start () {
		// Chest counts 2 to 5 map to indices 0 to 3; for example, 3 chests uses coinChestUis[1].
		switch (LevelSetupData.instance.chestSegmentCount)
		{
		case 2:
			activeCoinChestUi = coinChestUis[0];
			break;
		case 3:
			activeCoinChestUi = coinChestUis[1];
			break;
		case 4:
			activeCoinChestUi = coinChestUis[2];
			break;
		case 5:
			activeCoinChestUi = coinChestUis[3];
			break;
		}
		activeCoinChestUi.gameObject.SetActive(true);
	}
	
	public void IncrementScore()
	{
		activeCoinChestUi.IncrementCoinCount();
	}
}
