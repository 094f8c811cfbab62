/*
 * Animates a 2D button's scale with iTween. On enable it pops in from zero, on Disable it shrinks
 * to zero and then deactivates, and Attract enlarges it until Detract puts it back. The collider
 * stays off during pop-ins and shrinks, so the button can't be pressed mid-animation. It is
 * switched back on by the OnCompletedScaling callback or by Detract. A child TextMeshHelper is
 * initialised the first time one is found, and the lookup is retried on each Awake and enable
 * until one exists.
 */
using UnityEngine;
using System;

public class ButtonAnimation : MonoBehaviour 
{
	public bool playInitialEnable = true;
	public float attractScalar = 2f;

	protected Collider2D _cachedCollider;
	/// <summary>
	/// Captured once in Awake, before any pop-in sets the scale to zero, so every tween returns to
	/// the authored size.
	/// </summary>
	protected Vector3 initialScale;
	/// <summary>
	/// True from Disable until OnDisableComplete. While set, Attract and Detract do nothing, so
	/// they can't undo the shrink to zero.
	/// </summary>
	protected bool disabling;

	protected Collider2D CachedCollider
	{
		get
		{
			if(_cachedCollider == null)
			{
				_cachedCollider = GetComponent<Collider2D>();
			}

			return _cachedCollider;
		}
	}
	
	private bool textChecked = false;
	
	protected void Awake()
	{
		CheckText();
		
		initialScale = transform.localScale;
		_cachedCollider = GetComponent<Collider2D>();
	}
	
	protected void OnEnable()
	{
		CheckText();
		
		if(playInitialEnable)
		{
			if(_cachedCollider != null)
			{
				_cachedCollider.enabled = false;
			}

			transform.localScale = new Vector3(0f, 0f, 0f);
			// The collider is re-enabled only when this tween reaches OnCompletedScaling.
			iTween.ScaleTo(this.gameObject, iTween.Hash("scale", initialScale, "time", 0.25f, "easetype", iTween.EaseType.easeOutBack, "oncompletetarget", gameObject, "oncomplete", "OnCompletedScaling"));
		}
		
		disabling = false;
		// Reset on every enable, so clearing the flag before activating skips the pop-in for that
		// one activation only.
		playInitialEnable = true;
	}

	private void CheckText()
	{
		if(!textChecked)
		{
			TextMeshHelper text = GetComponentInChildren<TextMeshHelper>();
			if(text != null)
			{
				text.InitText();
				textChecked = true;
			}
		}
	}

	private System.Action disableCallback;

	public void Disable(System.Action callback = null)
	{
		if(_cachedCollider == null)
		{
			_cachedCollider = GetComponent<Collider2D>();
		}

		if(_cachedCollider != null)
		{
			_cachedCollider.enabled = false;
		}

		if(callback != null)
		{
			// A null callback leaves any earlier stored callback in place rather than clearing it.
			this.disableCallback = callback;
		}

		disabling = true;

		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.25f, "oncompletetarget", gameObject, "oncomplete", "OnDisableComplete"));
	}
	
	public void Attract(float time = 0)
	{
		if(!disabling)
		{
			iTween.ScaleTo(gameObject, iTween.Hash("scale", initialScale * attractScalar, "time", 0.25f, "easetype", iTween.EaseType.easeOutBack));
			
			// With time of zero or less, no Detract is scheduled and the button stays enlarged
			// until Detract is called.
			if(time > 0)
			{
				Utility.PerformAction(this, time, Detract);
			}
		}
	}
	
	public void Detract()
	{
		// Skipped while inactive or disabling, so a pending Detract can't regrow a button that is
		// shrinking away.
		if(gameObject.activeSelf && !disabling)
		{
			iTween.ScaleTo(gameObject, iTween.Hash("scale", initialScale, "time", 0.25f, "oncompletetarget", gameObject));
			
			if(_cachedCollider != null)
			{
				_cachedCollider.enabled = true;
			}
		}
	}
	
	//callback for ScaleTo
	public void OnDisableComplete()
	{
		disabling = false;
		gameObject.SetActive(false);

		if(disableCallback != null)
		{
			disableCallback();
			// Cleared after one call, so each stored callback fires once per Disable.
			disableCallback = null;
		}
	}
	
	//callback from ScaleTo
	public void OnCompletedScaling()
	{
		if(_cachedCollider != null)
		{
			_cachedCollider.enabled = true;
		}
	}
}
