/*
 * On release, punches the scale by amount times the current scale, then reports completion through
 * iTween's oncomplete.
 */
using UnityEngine;

public class PunchOnClickButtonEffect : UIBaseButtonEffect 
{
	public float amount = 0.2f;
	public float time = 0.5f;

	public override void ExecuteTouchEndEffect()
	{
        iTween.PunchScale (this.gameObject, iTween.Hash ("amount", this.transform.localScale * amount, "time", time, "oncomplete", "OnTouchEndEffectComplete"));
	}
}
