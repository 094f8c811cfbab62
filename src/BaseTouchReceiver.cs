/*
 * Base for touch-handling components. On Awake it finds a TouchController in the scene and
 * registers itself, then offers empty virtual touch handlers for subclasses to override.
 */
using UnityEngine;


public class BaseTouchReceiver : MonoBehaviour, ITouchable
{
	protected TouchController touchController;
	protected bool _receiveTouches = true;

	public bool onlyFireTouchMoveInBounds;
	public bool onlyFireTouchEndInBounds;

	public virtual void Awake()
	{
		touchController = FindObjectOfType(typeof(TouchController)) as TouchController;
		
		// Registration is skipped when no controller is found or this receiver is already
		// registered, so it is never added twice.
		if (touchController && !touchController.IsRegistered(this))
		{
			touchController.Register(this);
		}
	}
	
	public virtual bool CanReceiveTouch
	{
		get
		{
			return _receiveTouches;
		}
		set
		{
			_receiveTouches = value;
		}
	}

	public virtual void OnTouchBegin(TouchData touch)
	{
	}
	
	public virtual void OnTouchEnd(TouchData touch)
	{
	}
	
	public virtual void OnTouchCancelled(TouchData touch)
	{
	}
	
	public virtual void OnTouchMove(TouchData touch)
	{
	}
	
	public virtual void OnTouchStationary(TouchData touch)
	{
	}
	
	public virtual void OnTouchMoveOutside(TouchData touch)
	{
	}

	public virtual void OnTouchDisabled()
	{
	}
	
	public virtual void OnTouchEnabled()
	{
	}
}
