/*
 * Base for tappable menu entries; subclasses supply CallAction and may override the focus hooks.
 * Each frame the option faces the same way as the main camera and sits at its parent's position. A
 * touch that begins on it shrinks it to 90 percent, and moving past the drag threshold cancels the
 * click and restores the scale. Releasing a click that was not cancelled disables the collider,
 * restores the scale and hands CallAction to Utility.PerformAction with 0.2.
 */
using UnityEngine;
using System;

public abstract class MenuOption : BaseTouchReceiver
{ 
	[HideInInspector]
	public int menuOrderIndex;
	public int menuArrayIndex;
	protected float cancelClickDragThreshold = 0f;
	public float cancelClickDragScreenFactorThreshold = 0.05f;
	protected Vector3 originalScale;  
    public AudioClip clip;
    protected bool isClick;
    protected Vector3 touchBeginPoint;
    public float volume = 0.5f;
    
    
	protected abstract void CallAction();

	public override void Awake()
	{
		base.Awake();
		originalScale = this.transform.localScale;
		// The threshold is in pixels, taken from screen width; e.g. a screen 1080 wide at 0.05
		// gives 54.
		this.cancelClickDragThreshold = Screen.width * this.cancelClickDragScreenFactorThreshold;
	}
    
    public virtual void Update()
    {
        this.transform.LookAt(this.transform.position + Camera.main.transform.rotation * Vector3.forward, Camera.main.transform.rotation * Vector3.up);

        Vector3 parentPosition = this.transform.parent.position;
        this.transform.position = new Vector3(parentPosition.x, parentPosition.y, parentPosition.z);
    }
    
    public override void OnTouchBegin(TouchData touch)
    {
        isClick = true;
        touchBeginPoint = touch.position;

        iTween.ScaleTo(gameObject, originalScale * 0.9f, 0.2f);
    }

    public override void OnTouchMove(TouchData touch)
    {
        if (isClick)
        {
            if ((touch.position - touchBeginPoint).magnitude > cancelClickDragThreshold)
            {
                isClick = false;
               
                iTween.ScaleTo(gameObject, originalScale, 0.2f);
            }
        }
    }

    public override void OnTouchEnd(TouchData touch)
    {
        if (isClick)
        {
            this.GetComponent<Collider>().enabled = false;
            iTween.ScaleTo(gameObject, originalScale, 0.2f);

            Utility.PerformAction(this, 0.2f, () => {CallAction();}, String.Empty);
        }

        // Cleared on every release, so a touch end with no new begin does nothing.
        isClick = false;
    }
    
    public virtual void OnFocusOption()
    {
		
    }
    
    public virtual void OnUnfocusOption()
    {
		
    }
}
