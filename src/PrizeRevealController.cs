/*
 * Awake stores the object's scale and position, moves the target z to -7 and shrinks the object to
 * 60 percent. PlayRevealAnimation waits half a second, then tweens the object back to its full
 * scale and to the stored position over one second. The stored callback runs when the scale tween
 * completes.
 */
using UnityEngine;
using System;

public class PrizeRevealController : MonoBehaviour {
	protected Action onPrizeRevealComplete;
	private Vector3 showSize, showPos;
	// Use this for initialization
	public void Awake() {
		showSize = transform.localScale;
		showPos = transform.position;
		showPos.z = -7f;
		transform.localScale = showSize * 0.6f;
	}
	public void PlayRevealAnimation(Action onComplete) {
		onPrizeRevealComplete = onComplete;
		Utility.PerformAction(this, 0.5f, 
			                      delegate () {
			iTween.ScaleTo(gameObject, iTween.Hash("scale", showSize, 
			                                      	"time", 1f,
			                                      "oncomplete", "OnPrizeRevealComplete"));
			iTween.MoveTo(gameObject, iTween.Hash("position", showPos, 
					                              "time", 1f));
		}, string.Empty);
	}
	public void OnPrizeRevealComplete() {
		if (onPrizeRevealComplete != null) {
			onPrizeRevealComplete();
		}
	}	
	/// <summary>
	/// Inside this parameterless method, Destroy(gameObject) resolves to the static Object.Destroy
	/// overload, not to itself.
	/// </summary>
	public void Destroy() {
		Destroy(gameObject);
	}
}
