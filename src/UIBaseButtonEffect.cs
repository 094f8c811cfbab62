/*
 * Base button effect whose handlers do nothing, except release, which reports completion at once.
 * Subclasses call OnTouchEndEffectComplete when their animation ends to raise EffectCompleteEvent.
 */
using UnityEngine;

public class UIBaseButtonEffect : MonoBehaviour
{
	
	public delegate void EffectCompleteHandler();
	
	public event EffectCompleteHandler EffectCompleteEvent;
	
	public virtual void ExecuteTouchBeginEffect()
	{
	}
	
	public virtual void ExecuteTouchCancelledEffect()
	{
	}
	
	public virtual void ExecuteTouchMovedOutsideEffect()
	{
	}
	
	public virtual void ExecuteTouchMovedInsideEffect()
	{
	}
	
	public virtual void ExecuteTouchEndEffect()
	{
		OnTouchEndEffectComplete();
	}
	
	protected virtual void OnTouchEndEffectComplete()
	{
		if (EffectCompleteEvent != null)
		{
			EffectCompleteEvent();
		}
	}
}
