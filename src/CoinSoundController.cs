using UnityEngine;

/// <summary>
/// Coin pickup sounds that rise along a trail: the n-th of N coins plays one of the numbered clips
/// coin_sfx_01 to coin_sfx_05, the first coin the lowest and the last coin the highest.
/// </summary>
public class CoinSoundController
{
	public static readonly CoinSoundController instance = new CoinSoundController();

	public string clipPrefix = "coin_sfx_";
	public int clipCount = 5;

	/// <summary>
	/// Index 0 is the trail's first coin and total - 1 its last; longer trails share steps.
	/// </summary>
	public void PlayCoinSound(int total, int index)
	{
		int step = (total <= 1) ? clipCount - 1 : Mathf.Clamp(index * (clipCount - 1) / (total - 1), 0, clipCount - 1);
		AudioManager.Play(clipPrefix + (step + 1).ToString("00"));
	}
}
