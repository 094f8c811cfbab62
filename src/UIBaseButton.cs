using UnityEngine;

/// <summary>
/// Runs its press effects and fires ExecuteButtonAction after all end effects finish, unless
/// executeActionImmediately is set.
/// </summary>
public abstract class UIBaseButton : BaseTouchReceiver
{
	public bool executeActionImmediately;
	protected UIBaseButtonEffect[] effects;
	private int callCount;
	
	private bool touchDown;
	private bool fireMoveOutsideEvent;
	private bool isExecutingEndEffect;
	/// <summary>
	/// Shared by all buttons: only the button holding this runs its action, until
	/// ButtonActionComplete clears it.
	/// </summary>
	private static UIBaseButton executingButton;
	
	public abstract void ExecuteButtonAction();

	public override void Awake()
	{
		base.Awake();
		
		touchDown = false;
		executingButton = null;
		isExecutingEndEffect = false;
		
		onlyFireTouchEndInBounds = true;
		onlyFireTouchMoveInBounds = true;
		
		effects = gameObject.GetComponents<UIBaseButtonEffect>();
		
		if (effects != null && effects.Length > 0)
		{
			foreach (UIBaseButtonEffect effect in effects)
			{
				effect.EffectCompleteEvent += new UIBaseButtonEffect.EffectCompleteHandler(EventCompleteCounter);
			}
		}
    }
	
	// this is the source of many sins... do not remove because assetcache and other components will throw errors
	// once this is destroyed since they hold references to typed components and access them to revert local states.
	public virtual void OnDestroy()
	{
		if (effects != null && effects.Length > 0)
		{
			foreach (UIBaseButtonEffect effect in effects)
			{
				// Removing with a new delegate works because delegates to the same method and
				// target are equal.
				effect.EffectCompleteEvent -= new UIBaseButtonEffect.EffectCompleteHandler(EventCompleteCounter);
			}
		}
	}

	public override void OnTouchBegin(TouchData touch)
	{
		if (touchDown)
		{
			return;
		}
		
		if (effects != null && effects.Length > 0)
		{
			foreach (UIBaseButtonEffect effect in effects)
			{
				effect.ExecuteTouchBeginEffect();
			}
		}
		
		touchDown = true;
		isExecutingEndEffect = false;
		fireMoveOutsideEvent = true;
	}
	
	public override void OnTouchCancelled(TouchData touch)
	{
		if (effects != null && effects.Length > 0)
		{
			foreach (UIBaseButtonEffect effect in effects)
			{
				effect.ExecuteTouchCancelledEffect();
			}
		}
		
		touchDown = false;
	}
	
	public override void OnTouchMove(TouchData touch)
	{
		if (!fireMoveOutsideEvent)
		{
			fireMoveOutsideEvent = true;
			
			if (effects != null && effects.Length > 0)
			{
				foreach (UIBaseButtonEffect effect in effects)
				{
					effect.ExecuteTouchMovedInsideEffect();
				}
			}
		}
	}
	
	public override void OnTouchMoveOutside(TouchData touch)
	{
		if (fireMoveOutsideEvent)
		{
			fireMoveOutsideEvent = false;
						
			foreach (UIBaseButtonEffect effect in effects)
			{
				effect.ExecuteTouchMovedOutsideEffect();
			}
		}
	}
	
	public override void OnTouchEnd(TouchData touch)
	{
		// Ignores a second release while end effects are still running.
		if (isExecutingEndEffect)
		{
			return;
		}
		
		callCount = 0;
		
		if (effects != null && effects.Length > 0)
		{
			// lock for other buttons
			isExecutingEndEffect = true;
			
			// tell all other buttons to wait until this one is complete
			if (executingButton == null)
			{
				executingButton = this;
			}
			
			foreach (UIBaseButtonEffect effect in effects)
			{
				effect.ExecuteTouchEndEffect();
			}
			
			if (executeActionImmediately && executingButton == this)
			{
				ExecuteButtonAction();
			}
		}
		else if (touchDown)
		{
			// Cleared before the action: an action that disables the TouchController is sent this
			// release again by its OnDisable, and must not run twice.
			touchDown = false;
			ExecuteButtonAction();
		}
	}
	
	public void EventCompleteCounter()
	{
		callCount++;
		
		// The action fires once every effect has reported; e.g. with 2 effects, on the second
		// call.
		if (callCount >= effects.Length && !executeActionImmediately)
		{
			if (executingButton == this)
			{
				ExecuteButtonAction();
			}
			
            isExecutingEndEffect = false;
		}
		
		touchDown = false;
	}
	
	public void ButtonActionComplete()
	{
		executingButton = null;
	}
}
