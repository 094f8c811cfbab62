/*
 * Makes a dock jewel draggable and reports drops. Pointer down stores the grab offset, and the
 * first drag event fires OnJewelRemoved. Dragging keeps the jewel under the pointer. On drop it
 * looks for the nearest overlapping slot that accepts it. If none does, Update eases it back to
 * its resting position over returnTime and then fires OnJewelReturned.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class PuzzleJewel : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
{ 
    private const float returnTime = 0.4f;

    /// <summary>
    /// Both callbacks are invoked without a null check, so the owner must assign them before the
    /// jewel is dragged or returns.
    /// </summary>
    public Action OnJewelRemoved;
	public Action OnJewelReturned;

	public JewelType jewelType;

	private Vector3 offset;
	private Transform cachedTransform;
	private BoxCollider2D boxCollider;

	private Vector3 restingPosition;

	private bool returnToRest;
	private float returnCounter;
	private Vector3 dropPos;

	private bool isTouched;

	private PuzzleBoxController puzzleBoxController;

	/// <summary>
	/// Static, so it is shared by every jewel. Any jewel's Awake resets it, and the special
	/// feedback line can play once per reset.
	/// </summary>
	private static bool noOutlinesPlayed;

	public void Awake()
	{
		puzzleBoxController = GameObject.FindObjectOfType<PuzzleBoxController>();
		noOutlinesPlayed = false;
	}

    // Use this for initialization
    public void Start()
    {
		boxCollider = GetComponent<BoxCollider2D>();
		cachedTransform = transform;
		// The resting position is captured once at Start and is where failed drops return to.
		restingPosition = cachedTransform.position;
    }

	#region IPointerDownHandler, Begin drag, drag and EndDrag implementation

	public void OnPointerDown( PointerEventData eventData )
	{
		// Keeps the grab point fixed relative to the jewel, so it does not jump to center on the
		// pointer.
		offset = cachedTransform.position - Camera.main.ScreenToWorldPoint( eventData.position );

		isTouched = true;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		OnJewelRemoved();
		Debug.Log ("OnJewelRemoved");
	}

	public void OnDrag( PointerEventData eventData )
	{
		cachedTransform.position = Camera.main.ScreenToWorldPoint( eventData.position ) + offset; 
	}

	public void OnEndDrag( PointerEventData eventData )
	{
	}

	public void OnDrop( PointerEventData eventData )
	{
		OnPlaceEnd();
	}

	#endregion

	private void OnPlaceEnd()
	{
		// look for an overlapping slot, if we don't hit one the jewel returns to rest
		bool hitSlot = CheckIfPlaced();

		// isTouched limits the return and the feedback to drops that began with a pointer down on
		// this jewel.
		if( isTouched && !hitSlot )
		{
			returnToRest = true;
			// The collider stays off during the return and is re-enabled in Update when the return
			// ends.
			boxCollider.enabled = false;
			returnCounter = 0f;
			dropPos = cachedTransform.position;
			iTween.ScaleTo( gameObject, Vector3.one, returnTime );

			if( puzzleBoxController.HasSlotsWithNoOutlines && !noOutlinesPlayed )
			{
				AudioManager.Play( "feedback_incorrect_2" );
				noOutlinesPlayed = true;
			}
			else
			{
				AudioManager.Play( "feedback_incorrect_group", 0, "hasSlotsWithNoOutlines", puzzleBoxController.HasSlotsWithNoOutlines );
			}
		}
		isTouched = false;
	}

	private bool CheckIfPlaced()
	{
		// check with an overlap area
		Collider2D[] colliders = Physics2D.OverlapAreaAll( boxCollider.bounds.min, boxCollider.bounds.max, 1 << LayerMask.NameToLayer( "JewelPuzzleSlot" ) );

		// iterate colliders
		JewelPuzzleSlot foundSlot = null;
		float closest = float.MaxValue;
		foreach( Collider2D col in colliders )
		{
			JewelPuzzleSlot slot = col.GetComponent<JewelPuzzleSlot>();
			if( slot.CanPlaceJewel( this ) )
			{
				// Among the accepting slots, the one whose center is nearest the jewel wins.
				float dist = ( slot.transform.position - transform.position ).magnitude;
				if( dist < closest )
				{
					foundSlot = slot;
					closest = dist;
				}
			}
		}
		
		// pass the jewel to the slot
		if( foundSlot != null )
		{
			foundSlot.PlaceJewel( this );
            
			return true;
		}
		return false;
	}

	private void Update()
	{
		if( returnToRest )
		{
			returnCounter += Time.deltaTime;

			if( returnCounter > returnTime )
			{
				// The counter is capped so the final lerp lands exactly on the resting position.
				returnCounter = returnTime;
				returnToRest = false;
				boxCollider.enabled = true;
				OnJewelReturned();
				Debug.Log ("OnJewelReturned");
			}

			cachedTransform.position = Vector3.Lerp( dropPos, restingPosition, EasingUtility.QuadInOut( returnCounter, returnTime ) );
		}
	}
}
