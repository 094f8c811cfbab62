using UnityEngine;


/// <summary>
/// Follows the dragging finger on screen; the position is applied once per frame in Update.
/// </summary>
[RequireComponent (typeof (Transform))]
public class Draggable : BaseTouchReceiver
{
	protected Vector3 	dragPos;				// position to drag to
	public Vector3 		dragOffset = Vector3.zero;	// offset for dragging
	protected int 		touchDragFingerId;		// keep track of the fingerId of the touch that is dragging
	public float 		screenDepth = 10.0f;			// used to set the z-depth when setting object position
	protected bool 		_isDragging = false;

	public virtual void Start()
	{
		touchDragFingerId = -1;	
	}
	
	/// <summary>
	/// Gets a value indicating whether this instance is dragging.
	/// </summary>
	/// <value>
	/// A <see cref="System.Boolean"/>
	/// </value>
	public bool isDragging
	{
		get
		{
			return _isDragging;
		}
	}
	
	/// <summary>
	/// Overridable drag method
	/// </summary>
	protected virtual void DragUpdatePosition(Vector3 pos) 
	{
		Vector3 cameraScreenPos = Camera.main.WorldToScreenPoint(transform.position);
		// The z value is the distance from the camera, so the object moves on a plane screenDepth
		// units away.
		cameraScreenPos.z = screenDepth;
		cameraScreenPos.x = pos.x;
		cameraScreenPos.y = pos.y;
		transform.position = Camera.main.ScreenToWorldPoint(cameraScreenPos) + dragOffset;
	}
	
	/// <summary>
	/// Overridable Start Drag Method
	/// </summary>
	protected virtual void StartDrag(Vector3 pos)
	{
		dragPos = pos;
		_isDragging = true;
	}
	
	/// <summary>
	/// Overridable Stop drag method
	/// </summary>
	protected virtual void StopDrag()
	{
		touchDragFingerId = -1;
		_isDragging = false;
	}
	
	public override void OnTouchBegin(TouchData touch)
	{
		Debug.Log("Draggable: OnTouchBegin with fingerId" + touch.fingerId);
		touchDragFingerId = touch.fingerId;
		StartDrag(new Vector3(touch.position.x, touch.position.y));
	}
	
	public override void OnTouchEnd(TouchData touch)
	{
		Debug.Log("Draggable: OnTouchEnd with fingerId" + touch.fingerId);
		StopDrag();
	}
	
	public override void OnTouchMove(TouchData touch)
	{
		// Moves from other fingers are ignored; -1 means no finger is dragging.
		if(touch.fingerId == touchDragFingerId)
			dragPos = touch.position;
	}
	
	public virtual void Update()
	{
		if(_isDragging)
			DragUpdatePosition(dragPos);
	}
	
	public override void OnTouchEnabled()
	{
	}

	public override void OnTouchDisabled()
	{
	}
}
