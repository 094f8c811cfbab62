/*
 * Drives a ring menu that turns this object about its y axis, with options parented to slots whose
 * index math assumes 24 stops 15 degrees apart. Start rotates the prefab order so focusOption sits
 * in the middle, then puts that option in slot 0, later ones in the slots after it and earlier
 * ones wrapped into the last slots. TouchController drags feed speed. Update turns it into
 * rotation, damps it and springs the ring to a stop when released. It also moves focus between
 * slot options and moves options that stray too far to the vacant far side.
 */
using UnityEngine;

public class CircularMenuDisplayHandler : MonoBehaviour 
{
	public TouchController touchController;
	public GameObject[] menuOptionPrefabs;
	public MenuSlot[] menuSlots;
	protected GameObject[] activeMenuOptions;
	private int middleOption; 
	public float speed;
	public float maxSpeed;
	private Vector3 lastTouchPos;
    public int focusOption;
    
    public float menuDampening = 0.9f;
	public float menuTension = 0.2f;	
	public float dragForce = 100;

	
	private bool menuTouched;

    private int currentOption;

	void Start () 
	{
		speed = 0;
		menuTouched = false;		
        
        ReorderLevelArray(focusOption);

		this.activeMenuOptions = new GameObject[menuOptionPrefabs.Length];
		for (int n = 0; n < menuOptionPrefabs.Length; n++)
		{
			GameObject newMenuOption = Instantiate(menuOptionPrefabs[n]);
			newMenuOption.GetComponent<MenuOption>().menuOrderIndex = n;
			this.activeMenuOptions[n] = newMenuOption;
		}

		middleOption = menuOptionPrefabs.Length/2;		

		for (int n = 0; n < middleOption; n++)
		{
			// Earlier options fill the end of the slot array; e.g. with 5 options and 24 slots,
			// middleOption is 2, so options 0 and 1 take slots 22 and 23, and options 2, 3 and 4
			// take slots 0, 1 and 2.
			int slotNumber = menuSlots.Length - (middleOption - n);
			AddMenuOptionToSlot(activeMenuOptions[n], menuSlots[slotNumber]);
		}

		for (int n = middleOption; n < menuOptionPrefabs.Length; n++)
		{
			int slotNumber = Mathf.Abs(middleOption - n);
			AddMenuOptionToSlot(activeMenuOptions[n], menuSlots[slotNumber]);
		}

		this.RegisterAsDefaultTouchHandler();
	}

    /// <summary>
    /// Rotates menuOptionPrefabs cyclically so index focusId lands in the middle; e.g. with 5
    /// prefabs and focusId 3, the right half gets 3, 4, 0 and the left half walks back 2, 1, giving
    /// [1, 2, 3, 4, 0].
    /// </summary>
    void ReorderLevelArray(int focusId)
    {
        Debug.Log("Focus on ID: " + focusId);

        GameObject[] temp = new GameObject[menuOptionPrefabs.Length];
        // This equals Length/2 for every length, so the focus ends up at middleOption in Start.
        int temMid = Mathf.CeilToInt((menuOptionPrefabs.Length - 1) / 2f);
        int tempFocus = focusId;
       
        //Put the right ones into the array
        for(int n = temMid; n < menuOptionPrefabs.Length; ++n)
        {
            temp[n] = menuOptionPrefabs[tempFocus];
            tempFocus++;
            if (tempFocus > menuOptionPrefabs.Length - 1)
                tempFocus = 0;
        }
        
        //Left side
        int startLeft = temMid - 1;
        if (startLeft < 0)
            startLeft = menuOptionPrefabs.Length - 1;
        tempFocus = focusId - 1;
        if (tempFocus < 0)
            tempFocus = menuOptionPrefabs.Length - 1;
        for(int n = startLeft; n >= 0; --n)
        {
            temp[n] = menuOptionPrefabs[tempFocus];
            tempFocus--;
            if (tempFocus < 0)
                tempFocus = menuOptionPrefabs.Length - 1;
        }

        menuOptionPrefabs = temp;
    }

	public void RegisterAsDefaultTouchHandler()
	{
		// Plain assignment replaces any handlers already set on the controller.
		touchController.defaultTouchDownHandler = this.OnTouchBegin;
		touchController.defaultTouchMoveHandler = this.OnTouchMove;
		touchController.defaultTouchUpHandler = this.OnTouchEnd;
	}

	private void AddMenuOptionToSlot(GameObject menuOption, MenuSlot slot)
	{
		menuOption.transform.SetParent(slot.transform, false);
		menuOption.transform.localPosition = Vector3.zero;		
	}

	/// <summary>
	/// Rounds the y rotation to the nearest 15-degree stop, with the boundary 7 degrees into each
	/// step; e.g. y 50 gives 3 + 1 - 1 = 3, y 52 gives 4, and y 355 gives 24, which wraps to 0.
	/// </summary>
	public int GetCurrentSlotIndex()
	{
		int slotIndex;

		Vector3 localEuler = this.transform.localEulerAngles;
		slotIndex = (int)(localEuler.y/15.0f);
        
        //The row above current option is active (15 deg)
        slotIndex += 1;
        
        //Our index system is offset by 7 deg (anything below 7 deg, the previous is active)
        if(this.transform.localEulerAngles.y % 15 < 7)
        {
            slotIndex -= 1;
        } 
        
        //Boundary checking here
        if (slotIndex == 24)
        {
            slotIndex = 0;
        }
        else if (slotIndex == -1)
        {
            slotIndex = 23;
        }
        

        return slotIndex;
	}

	/// <summary>
	/// Signed offset of current minus slotNumber, taken the short way round past 10; e.g. with 24
	/// slots, current 1 and slot 22 give -21, returned as 3, and current 22 with slot 1 gives -3.
	/// </summary>
	private int GetDistanceFromCurrentSlot(int slotNumber)
	{
		int currentSlotIndex = GetCurrentSlotIndex();
		
		if (currentSlotIndex - slotNumber < -10)
		{	
			return menuSlots.Length - Mathf.Abs(currentSlotIndex - slotNumber);
		}
		else if (currentSlotIndex - slotNumber > 10)
		{
			return -(menuSlots.Length - Mathf.Abs(slotNumber - currentSlotIndex));
		}
		else
		{
			return currentSlotIndex - slotNumber;
		}
	}

	public void OnTouchBegin(TouchData touch)
	{
		menuTouched = true;
		lastTouchPos = touch.position;
	}

	public void OnTouchEnd(TouchData touch)
	{
		menuTouched = false;
		lastTouchPos = touch.position;
	}

	public void OnTouchMove(TouchData touch)
	{		
		// Drag is measured in screen widths and divided by deltaTime; dragging right lowers speed.
		Vector3 delta = (touch.position - lastTouchPos)/Screen.width;
		speed -= delta.x * dragForce / Time.deltaTime;
		lastTouchPos = touch.position;
	}

	/// <summary>
	/// Steps from currentSlotIndex left or right with wraparound, once per option, remembering the
	/// option in the most recent occupied slot passed. Returns the first empty slot whose last
	/// passed option is a neighbour of menuOptionOrderIndex in menu order; empty slots met before
	/// any occupied one are skipped, and -1 means none qualified.
	/// </summary>
	private int GetNextVacantSlot(bool isLeft, int currentSlotIndex, int menuOptionOrderIndex)
	{
		int nextSlot = currentSlotIndex;
		MenuOption lastOccupied = null;
		
		for(int n = 0; n < activeMenuOptions.Length; n++)
		{
			if (isLeft)
			{				
				nextSlot--;
				
				if (nextSlot < 0)
				{
					nextSlot = menuSlots.Length + nextSlot;
				}
			}
			else
			{
				nextSlot++;
				
				if (nextSlot > menuSlots.Length - 1)
				{
					nextSlot = nextSlot - menuSlots.Length;
				}	
			}
			
			//means both if its vacant and last occupied slot is adjacent.
			if (menuSlots[nextSlot].transform.childCount == 0)
			{
				//now check if its adjacent to last occupied.
				if (lastOccupied != null)
				{
					int diff = Mathf.Abs(menuOptionOrderIndex - lastOccupied.menuOrderIndex);
					// A diff of Length - 1 is the wraparound pair; with 5 options, orders 0 and 4
					// count as neighbours.
					if (diff == 1 || diff == activeMenuOptions.Length - 1)
					{
						return nextSlot;
					}
					else
					{
						Debug.Log("Diff = " + Mathf.Abs(menuOptionOrderIndex - lastOccupied.menuOrderIndex));
						continue;
					}
				}
			}
			
			if (menuSlots[nextSlot].transform.childCount != 0)
			{
				lastOccupied = menuSlots[nextSlot].transform.GetChild(0).GetComponent<MenuOption>();
			}
		}

		return -1;
	}

	void Update () 
	{
		Vector3 localEuler = this.transform.localEulerAngles;

		// restPos is the angle past the last stop; nothing runs once the ring is still and within
		// 0.1 degrees of a stop.
		float restPos = localEuler.y%15;
       
        if (Mathf.Abs(speed) > 0.01f || (restPos > 0.1f && restPos < 14.9))
        {
            if(speed > 0f && speed > maxSpeed)
                speed = maxSpeed;
            else if (speed < 0f && speed < - maxSpeed)
                speed = -maxSpeed;

			localEuler.y += speed * Time.deltaTime;
			this.transform.localEulerAngles = localEuler;
			speed*= menuDampening;
			
			float gravity;
			if (!menuTouched)
			{				
				// When released, the ring is pulled to the nearer stop; e.g. y 50 leaves 5, so
				// speed changes by -5 × 0.2 = -1, turning it back toward 45.
				gravity = localEuler.y%15;
				if (gravity < 7)
				{
					gravity = -gravity;
				}
				else
				{
					gravity = 15 - gravity;
				}
				
				speed += gravity*menuTension;
			}

			int menuSlotIndex = GetCurrentSlotIndex();

			// Both the old and the new slot must hold a MenuOption child here.
			if (menuSlotIndex != currentOption)
			{				
				menuSlots[currentOption].GetComponentInChildren<MenuOption>().OnUnfocusOption();
				menuSlots[menuSlotIndex].GetComponentInChildren<MenuOption>().OnFocusOption();
				currentOption = menuSlotIndex;
			}

			foreach(GameObject menuOption in activeMenuOptions)
			{
				int distanceFromCurrentSlot = GetDistanceFromCurrentSlot(menuOption.transform.parent.GetComponent<MenuSlot>().slotNumber);
					
				// A negative distance (slot above the current index) searches downward from
				// menuSlotIndex+1, so the first step checks the current slot itself; a positive
				// one searches upward from menuSlotIndex-1.
				if (Mathf.Abs(distanceFromCurrentSlot) > middleOption)
				{
					int nextSlot = GetNextVacantSlot(distanceFromCurrentSlot < 0, distanceFromCurrentSlot < 0 ? menuSlotIndex+1 : menuSlotIndex-1, menuOption.GetComponent<MenuOption>().menuOrderIndex);
					if (nextSlot >= 0)
					{
						menuOption.transform.parent = menuSlots[nextSlot].transform;
						menuOption.transform.localPosition = Vector3.zero;
					}
				}
			}			
		}
	}
}
