using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TouchController : MonoBehaviour {
	//used to notify most recent touch
	const string 	onTouchBeginMessage		= "OnTouchBegin";
	const string 	onTouchEndMessage		= "OnTouchEnd";
	const string 	onTouchMoveMessage		= "OnTouchMove";
	const string 	onTouchStationaryMessage= "OnTouchStationary";

	public LayerMask	layerMask		= (LayerMask)(-1);
	public float		raycastDepth	= 100f;
	public bool 		touchEnabled	= true;

    //max touch phases to track
	const int MAX_CONCURRENT_TOUCHES = 4;

    public Action<TouchData> defaultTouchDownHandler;
    public Action<TouchData> defaultTouchUpHandler;
    public Action<TouchData> defaultTouchMoveHandler;
    public Action<TouchData> defaultTouchStationaryHandler;



    //list of registered objects to receive touch events
    public Manager<BaseTouchReceiver> registrants;
    //always send touch events through, not just to a captured object
    public bool alwaysExecDefaultHandler;
    //if default, should only support multi-touch for certain scenarios (such as pinch/pan or multi-finger drawing)
    public bool disableMultiTouch;


	private HitData hit;
	//holds the current active objects getting active touches
	private GameObject[] capturedTouchObjects;
	//used when alwaysExecDefaultHandler is set to fire it once
	private bool touchSentToDefaultHandler;

	//keep track of last touch point for mouse support
	private Vector3 				lastTPos		= Vector3.zero;

	private GraphicRaycaster		graphicRaycaster;
	private bool _hasTouch;

	public bool Register(BaseTouchReceiver obj) {
		return registrants.Register(obj);
	}
	public bool Unregister(BaseTouchReceiver obj) {
		return registrants.Unregister(obj);
	}
	public bool IsRegistered(BaseTouchReceiver obj) {
		return registrants.Contains(obj);
	}

	public bool HasTouch {
		get {
			return _hasTouch;
		}
	}
	public Camera[] SortedCameras
	{
		get {
            // Only cameras that render some layer in layerMask are used, ordered so the frontmost
            // camera is tested first.
            return Camera.allCameras
                .Where(c => (c.cullingMask & layerMask.value) != 0)
                .OrderByDescending(c => c.depth)
                .ToArray();
		}
	}
	
	public void Awake() 	
	{
		registrants = new Manager<BaseTouchReceiver>();
		// One capture slot per finger id; the slot count also caps which finger ids are handled.
		capturedTouchObjects = new GameObject[(!disableMultiTouch ? MAX_CONCURRENT_TOUCHES : 1)];	

		graphicRaycaster	= FindObjectOfType(typeof(GraphicRaycaster)) as GraphicRaycaster;		

		// Receivers present in the scene at Awake are registered automatically; ones created later
		// must call Register.
		var receivers = FindObjectsOfType<BaseTouchReceiver>();
		
		foreach(var obj in receivers) {
			if(IsRegistered(obj))
				continue;
			
			Register(obj);
		}
	}

	public void OnDestroy()
	{		
		registrants.Destroy();
	}
	
	void Update () {
		if(!touchEnabled)
			return;
		
		_hasTouch	= false;
		// Touch input takes priority; the mouse is read only when there are no touches at all.
		int touchCount = Input.touchCount;

		if(touchCount > 0) {
			for(int i=0; i < touchCount; i++) {
                var touch		= Input.GetTouch(i);
                var doProcess     = (touch.phase != TouchPhase.Canceled);
				
				// Finger ids at or above the capture array length are skipped entirely, so with
				// disableMultiTouch only finger 0 is ever handled, and with four slots a fifth
				// finger is ignored.
				if(touch.fingerId >= capturedTouchObjects.Length)
					doProcess = false;
				
				if(!_hasTouch) {					
					if(doProcess)
						_hasTouch = true;
				} 

				if(doProcess)
					HandleTouch(touch);
			}
		}

        //Check mouse as fallback. Do not handle if already touched. Some platforms handle differently
		else if(
			Input.GetMouseButton(0) || Input.GetMouseButtonUp(0)
		) {
			// Up frames still count as touching so the release can be dispatched.
			_hasTouch = true;
			HandleClick(0);
		} else {
			_hasTouch = false;
		}
	}

	/// <summary>
	/// set the current assignment of a touchId to a BaseTouchReceiver
	/// </summary>
	/// <param name="touchReceiver">object to assign touch to</param>
	/// <param name="touchId">finger/touch ID</param>
    /// <param name="sendTouchEndMessageToPreviousCapture">should we trigger OnTouchEnd on the current object (Note: can help with in-game physics weirdness)</param>
    public void CaptureTouchObject(BaseTouchReceiver touchReceiver, int touchId, bool sendTouchEndMessageToPreviousCapture = false) {
        CaptureTouchObject(touchReceiver.gameObject, touchId, sendTouchEndMessageToPreviousCapture);
	}	

	/// <summary>
	/// set the current assignment of a touchId to a GameObject
	/// </summary>
	/// <param name="touchReceiver">object to assign touch to</param>
	/// <param name="touchId">finger/touch ID</param>
    /// <param name="sendTouchEndMessageToPreviousCapture">should we trigger OnTouchEnd on the current object (Note: can help with in-game physics weirdness)</param>
    public void CaptureTouchObject(GameObject touchReceiver, int touchId, bool sendTouchEndMessageToPreviousCapture = false) {

        //first, clear out any existing capture
        ClearCapturedTouchObject (touchId, sendTouchEndMessageToPreviousCapture);

		//finally, set the captured touch object to the passed in touchReceiver
		capturedTouchObjects[touchId] = touchReceiver;
	}  

	/// <summary>
	/// clears the current assignment of a touchId
	/// </summary>
	/// <param name="touchId">finger/touch ID</param>
    /// <param name="sendOnTouchEndMessage">should we trigger OnTouchEnd on the current object (Note: can help with in-game physics weirdness)</param>
    public void ClearCapturedTouchObject(int touchId, bool sendOnTouchEndMessage = false) {
		if(touchId >= capturedTouchObjects.Length)
			return;

        // An end message is sent only when touches exist; finger 0's touch is the fallback if no
        // touch matches touchId, so its position may not be this finger's.
        if (sendOnTouchEndMessage && Input.touchCount > 0) {
            //grab the UnityEngine.Touch object
            var touch = Input.GetTouch (0);
            for(int i=0; i < Input.touches.Length; i++) {
                var t = Input.touches [i];
                if (t.fingerId == touchId)
                    touch = t;
            }

            //now build a TouchData object
            var touchData = this.BuildTouchData (touch.position, touch.deltaPosition, touchId);

            //trigger touch end
            SendTouchEvent (capturedTouchObjects [touchId], capturedTouchObjects [touchId], TouchController.onTouchEndMessage, touchData);
        }

		// The slot is cleared even when no end message was sent.
		capturedTouchObjects[touchId] = null;
	}  

	/// <summary>
	/// cleans all touch object captures for every finger ID
	/// </summary>
	public void ClearAllCapturedTouchObjects() {		
		for(int i=0; i < capturedTouchObjects.Length; i++) {
			if(capturedTouchObjects[i] == null)
				continue;
			
			ClearCapturedTouchObject(i, true);
		}
	}
	
	private bool DidPressCanvas(Vector2 position) {
		// Without a GraphicRaycaster found at Awake or a current EventSystem, nothing counts as a
		// canvas press.
		if(graphicRaycaster == null || EventSystem.current == null) 
			return false;

		PointerEventData pointerData = new PointerEventData(EventSystem.current);
		pointerData.position  = position;

		List<RaycastResult> results = new List<RaycastResult>();
		graphicRaycaster.Raycast(pointerData, results);                        
		
		if(results.Count > 0) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Main logic that captures a touch ID for the given touch, and its associated game object.
	/// May do multiple calculations upon first touch (for example left/right hand detection) that will be
	/// persisted through to the associated touch id
	/// </summary>
	/// <param name="touch">touch information from touch event</param>
	private void HandleTouch(Touch touch) {
		var tPos		= touch.position;

		// Presses over a UI graphic are dropped unless alwaysExecDefaultHandler is set, in which
		// case they still reach the scene and default handlers; a lift there still ends the touch.
		if(touch.phase != TouchPhase.Ended && DidPressCanvas(tPos) && !alwaysExecDefaultHandler)
			return;
		
		var getTouchObj	= IsTouchClaimedAtPosition(touch.position);
		var touchData 	= BuildTouchData(touch.position, touch.deltaPosition, touch.fingerId);
		
		if(touch.fingerId >= capturedTouchObjects.Length)
			return;
		
		switch(touch.phase) {
			
			case TouchPhase.Began:
				// A finger that already has a captured object does not start a new begin or
				// capture.
				if(capturedTouchObjects[touch.fingerId] == null) {
					// touchSentToDefaultHandler is one flag shared by all fingers, so while one
					// finger is down the default down handler is not called again for other
					// fingers until an end, a cancel or a disable resets it.
					if((!getTouchObj || alwaysExecDefaultHandler) && !touchSentToDefaultHandler && defaultTouchDownHandler != null) {
						defaultTouchDownHandler(
							BuildTouchData(touch.position, touch.deltaPosition, touch.fingerId)
						);
						
						touchSentToDefaultHandler = true;
					}
					
					if(getTouchObj) {
						var obj = hit.target;
						var capTouch = SendTouchEvent(obj, obj, TouchController.onTouchBeginMessage, touchData);
						
						// Capture happens only if at least one registered receiver on the object
						// accepted the begin event; otherwise later phases for this finger go to
						// the default handlers.
						if(capTouch)
							CaptureTouchObject(obj, touch.fingerId);
					}
				}
				
				break;
			
			case TouchPhase.Ended:
			case TouchPhase.Canceled:
				// The default up handler fires when default handling is forced, or when the default
				// down handler already saw a touch and this one is not captured, so a down is paired
				// with an up.
				if(alwaysExecDefaultHandler || (touchSentToDefaultHandler && capturedTouchObjects[touch.fingerId] == null)) {
					touchSentToDefaultHandler = false;

					if(defaultTouchUpHandler != null)
						defaultTouchUpHandler(
							BuildTouchData(touch.position, touch.deltaPosition, touch.fingerId)
						);
				}
				
				if(capturedTouchObjects[touch.fingerId] != null) {
					// hit.target is the object under the finger now, which may differ from the
					// captured object; SendTouchEvent compares them to choose end versus
					// cancelled.
					var obj = hit.target;
					var capTouch = SendTouchEvent(capturedTouchObjects[touch.fingerId], obj, TouchController.onTouchEndMessage, touchData);

					ClearCapturedTouchObject(touch.fingerId);
				}
				
				break;
				
			case TouchPhase.Moved: 				
				if(capturedTouchObjects[touch.fingerId] == null || alwaysExecDefaultHandler) {
    				if(defaultTouchMoveHandler != null)
						defaultTouchMoveHandler(
							BuildTouchData(touch.position, touch.deltaPosition, touch.fingerId)
						);
				}
				
				if(capturedTouchObjects[touch.fingerId] != null) {
					var obj = hit.target;
					var capTouch = SendTouchEvent(capturedTouchObjects[touch.fingerId], obj, TouchController.onTouchMoveMessage, touchData);
				}
				
				break;
			
			case TouchPhase.Stationary:
				
				if(capturedTouchObjects[touch.fingerId] == null || alwaysExecDefaultHandler) {
					if(defaultTouchStationaryHandler != null)
						defaultTouchStationaryHandler(
							BuildTouchData(touch.position, touch.deltaPosition, touch.fingerId)
						);
				}
				
				if(capturedTouchObjects[touch.fingerId] != null) {
					var obj = hit.target;
					var capTouch = SendTouchEvent(capturedTouchObjects[touch.fingerId], obj, TouchController.onTouchStationaryMessage, touchData);
				}
				
				break;
		}		
		
	}

	/// <summary>
	/// Performs a raycast against all sorted cameras, and given the result building a HitData result from hit move in front.
	/// Helper when combining 2D and 3D.
	/// </summary>
	/// <returns><c>true</c>, if touch claimed at position was ised, <c>false</c> otherwise.</returns>
	/// <param name="tPos">position to perform raycast on</param>
	private bool IsTouchClaimedAtPosition(Vector3 tPos) {
		var getTouchObj		= false;
		var tCameras		= this.SortedCameras;	

		// Sorted Loop
		foreach(var c in tCameras) {
			var ray 		= c.ScreenPointToRay(tPos);

			// 2D Physics casting
			var hit2d		= Physics2D.Raycast(ray.origin, ray.direction, raycastDepth, layerMask & c.cullingMask);

			RaycastHit hit3d;
			var hit3		= Physics.Raycast(ray, out hit3d, raycastDepth, layerMask & c.cullingMask);

			// When both 2D and 3D casts hit, the nearer one wins; a tie goes to the 2D hit.
			if(hit2d.transform != null && hit3d.transform != null) {
				if(hit3d.distance < hit2d.distance) {
					hit = new HitData(hit3d);	
				} else {
					hit = new HitData(hit2d);
				}

				getTouchObj = true;
			} else if(hit2d.transform != null) {
				hit 		= new HitData(hit2d);		
				getTouchObj = true;
			} else if(hit3d.transform != null) {
				hit = new HitData(hit3d);
				getTouchObj = true;
			}

			// Cameras are walked from highest depth down, so the first camera with any hit claims
			// the touch and lower cameras are never cast.
			if(getTouchObj)
				return true;
		} 

		// Clearing the target keeps a stale hit from an earlier frame from being read as the
		// object under this touch.
		if(hit != null)
			hit.target = null;

		return false;
	}

    private void HandleClick(int btn) {
        var tPos			= Input.mousePosition;

		// Dropped over a UI graphic as touches are, but a release there still ends a captured click.
		if(DidPressCanvas(tPos) && !alwaysExecDefaultHandler && !(Input.GetMouseButtonUp(btn) && capturedTouchObjects[0] != null))
			return;

		var getTouchObj     = this.IsTouchClaimedAtPosition(tPos);
		// The mouse always uses finger id 0, and its delta is the screen change since the previous
		// handled frame.
		var touchData 		= BuildTouchData(tPos, (tPos - lastTPos) , 0);

        if(Input.GetMouseButtonDown(btn)) {	
			if((!getTouchObj || alwaysExecDefaultHandler) && defaultTouchDownHandler != null) {
				defaultTouchDownHandler(touchData);
			}
			
			if(getTouchObj) {
				var obj = hit.target;
				var capTouch = SendTouchEvent(obj, obj, TouchController.onTouchBeginMessage, touchData);
				
				if(capTouch) {
					CaptureTouchObject(obj, 0);
				}
			} 
		} else if(Input.GetMouseButtonUp(btn)) {
			if(capturedTouchObjects[0] == null || alwaysExecDefaultHandler) {
				if(defaultTouchUpHandler != null)
					defaultTouchUpHandler(touchData);
			}
			
			if(capturedTouchObjects[0] != null) {
				var obj		= hit.target;
				var capTouch = SendTouchEvent(capturedTouchObjects[0], obj, TouchController.onTouchEndMessage, touchData);

				ClearCapturedTouchObject(0);
			}
		} else if(lastTPos != tPos) {
			if(capturedTouchObjects[0] == null || alwaysExecDefaultHandler) {
				if(defaultTouchMoveHandler != null)
					defaultTouchMoveHandler(touchData);
			}
			
			if(capturedTouchObjects[0] != null) {
				var obj		= hit.target;
				var capTouch = SendTouchEvent(capturedTouchObjects[0], obj, TouchController.onTouchMoveMessage, touchData);
			}
		} else if(Input.GetMouseButton(btn)) {
			if(capturedTouchObjects[0] == null || alwaysExecDefaultHandler) {
				if(defaultTouchStationaryHandler != null)
					defaultTouchStationaryHandler(touchData);
			}

			if(capturedTouchObjects[0] != null) {
				var obj		= hit.target;
				var capTouch = SendTouchEvent(capturedTouchObjects[0], obj, TouchController.onTouchStationaryMessage, touchData);
			}
		}

		// Updated only when the click path runs, so the first delta after a gap is measured from
		// the last handled position.
		lastTPos = tPos;
	} 	
	
	public void OnDisable()
	{
		for(int i=0; i < capturedTouchObjects.Length; i++) {
			if(capturedTouchObjects[i] != null) {
				TouchData td;
				if(Input.GetMouseButton(0)) {
					td = BuildTouchData(Input.mousePosition, (Input.mousePosition - lastTPos), i);
				} else {
					// Touches are read by index i, which is not always the finger id of slot i;
					// the loop stops at the first slot past the current touch count.
					if(i >= Input.touchCount)
						break;
					
					var t = Input.GetTouch(i);
					td = BuildTouchData(t.position, t.deltaPosition, t.fingerId);
				}
				
				SendTouchEvent(capturedTouchObjects[i], capturedTouchObjects[i], TouchController.onTouchEndMessage, td);
			}
		}
		// Every touch held now ends here, its end sent or not, so that once enabled again new begins
		// capture and reach the default handler.
		Array.Clear(capturedTouchObjects, 0, capturedTouchObjects.Length);
		touchSentToDefaultHandler = false;

		// Receivers are told touch is disabled after every captured object has been sent its end
		// event.
		foreach(var r in registrants.collection)
			r.OnTouchDisabled();
	}

	public void OnEnable()
	{
		// OnEnable can run before Awake has created the manager on first load, hence the null
		// check.
		if(registrants != null) {
			foreach(var r in registrants.collection)
				r.OnTouchEnabled();
		}
	}
		
	/// <summary>
	/// Sends the touch event off to the associated captured object (if valid)
	/// </summary>
	/// <param name="capturedObject">captured object to send off event to</param>
	/// <param name="currentTargetObject">current target object under current touch event</param>
	/// <param name="touchEvent">touch event name</param>
	/// <param name="touchData">TouchData object that provides the touch event data</param>
	protected bool SendTouchEvent(GameObject capturedObject, GameObject currentTargetObject, string touchEvent, TouchData touchData) {
		if(capturedObject == null)
			return false;
		
		BaseTouchReceiver[] tComponents	= capturedObject.GetComponents<BaseTouchReceiver>();
 		bool sentTouch = false;
		
		foreach(var component in tComponents) {
			// Only components that are both on the object and registered with this controller
			// receive events.
			if(!registrants.Contains(component))
				continue;
			
			if(component.CanReceiveTouch) {
				switch(touchEvent) {
					case onTouchBeginMessage:
                        component.OnTouchBegin(touchData);
						break;
					case onTouchEndMessage:
						// With onlyFireTouchEndInBounds, lifting outside the captured object
						// reports a cancel instead of an end.
						if(component.onlyFireTouchEndInBounds) {
							if(capturedObject == currentTargetObject)
								component.OnTouchEnd(touchData);
							else
                                component.OnTouchCancelled(touchData);
						}
						else {
							component.OnTouchEnd(touchData);
						}
					
						break;
					case onTouchMoveMessage:
						if(component.onlyFireTouchMoveInBounds) {
							if(capturedObject == currentTargetObject)
								component.OnTouchMove(touchData);	
							else
								component.OnTouchMoveOutside(touchData);
						} else {					
							component.OnTouchMove(touchData);	
						}
						break;
				}
				
				// Counts as sent for any receiver that can receive touch, including for the
				// stationary event, which has no case here and so calls no method.
				sentTouch = true;
			}
		}

		return sentTouch;
	}

	/// <summary>
	/// Helper to build a TouchData object given a few pieces of data.
	/// </summary>
	/// <returns>TouchData object to pass with the TouchUp/TouchDown/TouchMove notifications</returns>
	/// <param name="position">position in 2D space of the touch</param>
	/// <param name="deltaPosition">delta between last touch position and current position</param>
	/// <param name="fingerId">finger/touch ID</param>
	protected TouchData BuildTouchData(Vector3 position, Vector3 deltaPosition, int fingerId) {
		TouchData tData;
		tData.position 		= position;
		tData.deltaPosition = deltaPosition;
		tData.fingerId		= fingerId;
		
		return tData;
	}
}

//
// HIT DATA - BUILDS INFORMATION FROM CONTIGOUS RAYCASTS SO WE CAN LOOK FOR
// VALID TOUCHES AGAINST MULTIPLE OBJECT TYPES
//
public class HitData {
	
	public float 	distance;
	public Vector3 	point;
	public Vector3 	normal;
	public Transform transform;
	
	public HitData(RaycastHit hitData) {
		distance 	= hitData.distance;
		point		= hitData.point;
		normal		= hitData.normal;
		transform	= hitData.transform;
	}
	
	public HitData(RaycastHit2D hitData) {
		distance 	= hitData.distance;
		point		= hitData.point;
		normal		= (Vector3)hitData.normal;
		transform	= hitData.transform;
	}
	
	public GameObject target {
		get {
			if(transform != null)
				return transform.gameObject;
			else
				return null;
		}
		
		set {
			if(value != null)
				transform = value.transform;
			else
				transform = null;
		}
	}
}
