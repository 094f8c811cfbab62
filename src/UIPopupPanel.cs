/*
 * Moves a panel between its recorded shown position and a spot one collider height plus one unit
 * lower, either at once or with a one-second iTween move, and raises events when each change
 * starts and ends. Awake records the shown position, and every Show and Hide refreshes its x from
 * the current position. With deactivateOnHide, Show switches the object on, and it is switched off
 * again after an animated hide finishes.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class UIPopupPanel : MonoBehaviour
{
	#region Data Types
	
	public struct PopupSignalData
	{
		public GameObject originator;
		public bool animated;
		
		public PopupSignalData(GameObject origin, bool animated)
		{
			this.originator = origin;
			this.animated = animated;
		}
	}
	
	#endregion
	
	#region Attributes
	
	public bool deactivateOnHide = false;
	
	public bool hideOnAwake = false;
	
	/// <summary>
	/// _isActive is cleared as soon as a hide starts and is set again only when a show completes,
	/// while _isHidden changes at the start of each call.
	/// </summary>
	private bool _isHidden = false;
	
	private bool _isActive = true;

	/// <summary>
	/// The position of this panel for when it it shown
	/// </summary>
	public Vector3 popupPosition;
	
	public bool isHidden
	{
		get{ return _isHidden; }
	}
	
	public bool isActive
	{
		get{ return _isActive; }
	}
	
	public bool isVisible
	{
		get{
			// The panel counts as visible when its collider bounds meet the view frustum of at
			// least one camera whose culling mask includes this object's layer.
			var cameras = Camera.allCameras.Where(c => ((c.cullingMask & (1 << gameObject.layer)) != 0));
			foreach (var camera in cameras)
			{
				var planes = GeometryUtility.CalculateFrustumPlanes(camera);
				var bounds = GetComponent<Collider>().bounds;
				if (GeometryUtility.TestPlanesAABB(planes, bounds))
					return true;
			}
			
			return false; 
		}	
	}
	
	#endregion
	
	#region Signals
	
	public event Action<UIPopupPanel> onHide;
	public event Action<UIPopupPanel> onShow;
	
	public event Action<UIPopupPanel> onShowComplete;
	public event Action<UIPopupPanel> onHideComplete;
	
	#endregion
	
	#region Lifecycle
	
	public void Awake()
	{
		popupPosition = transform.localPosition;
		
		if(hideOnAwake)
			this.Hide(false);
		
		// With deactivateOnHide, the panel starts switched off whatever hideOnAwake says.
		if(deactivateOnHide)
			gameObject.SetActive(false);
	}
	
	public void OnDisable()
	{
		if (iTween.Count(gameObject) > 0)
			iTween.Stop(gameObject);
		
		// Set the Y off camera temporarily
		var newPos = popupPosition;
		var size = GetComponent<Collider>().bounds.size.y;
		newPos.y -= size + 1;
		
		// Disabling stops any running tween and snaps the panel to its hidden spot, so the next
		// Show starts from below.
		Hide(false);
	}
	
	#endregion
	
	#region Helper Methods
	
	protected void PositionPanel(Vector3 position, bool animated, bool show)
	{
		if(animated)
		{
			var hash = iTween.Hash(
				"time", 1.0f,
				"position", position,
				"easetype", iTween.EaseType.easeInOutCubic,
				"islocal", true);
			
			// iTween calls these methods by name on this object when the move ends.
			if(show)
				hash.Add("oncomplete", "ShowComplete");
			else
				hash.Add("oncomplete", "HideComplete");
			
			iTween.MoveTo(gameObject, hash);
		}
		else
		{
			// A position set without animation never raises onHideComplete; Show completes
			// at once itself.
			transform.localPosition = position;
		}
	}
	
	protected void ShowComplete()
	{
		_isActive = true;
		
		if(onShowComplete != null)
			onShowComplete(this);
	}
	
	protected void HideComplete()
	{
		StartCoroutine(HideCompleteCoroutine());
	}
	
	protected IEnumerator HideCompleteCoroutine()
	{
		if(onHideComplete != null)
			onHideComplete(this);
		
		// The object is switched off one second after onHideComplete is raised, which gives
		// listeners that time to react, unless it was shown again meanwhile.
		yield return new WaitForSeconds(1.0f);
		
		if(deactivateOnHide && _isHidden)
			gameObject.SetActive(false);
	}
	
	#endregion
	
	#region Panel Management
	
	public void Show(bool animated)
	{
		if(deactivateOnHide)
			gameObject.SetActive(true);
		
		if (onShow != null)
			onShow(this);
		
		popupPosition.x = transform.localPosition.x;
		
		this.PositionPanel(popupPosition, animated, true);
		_isHidden = false;
		
		if(!animated)
			ShowComplete();
	}
	
	public void Hide(bool animated)
	{
		_isActive = false;
		
		// Set the Y off camera temporarily
		var newPos = popupPosition;
		newPos.x = transform.localPosition.x;
		var size = GetComponent<Collider>().bounds.size.y;
		newPos.y -= size + 1;
		
		if(onHide != null)
			onHide(this);

		this.PositionPanel(newPos, animated, false);
		_isHidden = true;
	}
	
	#endregion
}
