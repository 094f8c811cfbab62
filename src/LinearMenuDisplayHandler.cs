/*
 * A horizontal scrolling menu. Awake builds one slot per prefab, spacing apart along local x, and
 * Start instantiates the options into them in order and subscribes to the controller's default
 * drag events. Dragging adds to speed. Update moves the row along world x within minPos and
 * maxPos, damps speed and springs the row toward the slot nearest world x 0. Once the row stays
 * aligned for 0.1 seconds, it snaps exactly and shows UIDisplay, and hides it again whenever it
 * moves.
 */
using UnityEngine;

public class LinearMenuDisplayHandler : BaseTouchReceiver 
{
	public GameObject UIDisplay;
	public float currentPos;
	private float minPos;
	private float maxPos = 1.5f;
	public GameObject[] menuOptionPrefabs;
	private MenuSlot[] menuSlots;
	protected GameObject[] activeMenuOptions;
	private int middleOption; 
	private float stillnessCounter;
	protected float speed;
	public float maxSpeed;

	public float menuDampening = 0.9f;
	public float menuTension = 0.2f;
	public float dragForce = 0.01f;
	public float spacing = 2f;

	public override void Awake()
	{
		base.Awake();

		menuSlots = new MenuSlot[menuOptionPrefabs.Length];
		
		// The row may overrun by maxPos past either end; e.g. 5 options, spacing 2 and maxPos 1.5
		// give minPos -(8 + 1.5) = -9.5.
		minPos = -((menuOptionPrefabs.Length - 1)*spacing + maxPos);

		float pos = 0f;
		for (int n = 0; n < menuOptionPrefabs.Length; n++)
		{
			GameObject menuSlot = new GameObject();
			menuSlot.transform.parent = this.transform;
			menuSlot.layer = LayerMask.NameToLayer("Menu");
			menuSlot.transform.localPosition = new Vector3(pos, 0, 0);
			menuSlot.name = "MenuSlot" + n;
			MenuSlot script = menuSlot.AddComponent<MenuSlot>();
			script.slotNumber = n;
			menuSlots[n] = script;
			pos += spacing;
		}
	}

	// Use this for initialization
	void Start () 
	{
		this.activeMenuOptions = new GameObject[menuOptionPrefabs.Length];
		for (int n = 0; n < menuOptionPrefabs.Length; n++)
		{
			GameObject newMenuOption = Instantiate(menuOptionPrefabs[n]);
			newMenuOption.GetComponent<MenuOption>().menuOrderIndex = n;
			this.activeMenuOptions[n] = newMenuOption;
		}
		for (int n = 0; n < activeMenuOptions.Length; n++)
		{
			int slotNumber = (n);
			AddMenuOptionToSlot(activeMenuOptions[n], menuSlots[slotNumber]);
		}

		// += adds these handlers to any already registered on the controller.
		touchController.defaultTouchDownHandler += this.OnTouchBegin;
		touchController.defaultTouchMoveHandler += this.OnTouchMove;
		touchController.defaultTouchUpHandler += this.OnTouchEnd;
	}

	private void AddMenuOptionToSlot(GameObject menuOption, MenuSlot slot)
	{
		menuOption.transform.parent = slot.transform;
		menuOption.transform.localPosition = Vector3.zero;
		menuOption.transform.localScale = new Vector3(0.13f, 0.13f, 0f);
	}

	public override void OnTouchBegin(TouchData touch)
	{
	}

	public override void OnTouchEnd(TouchData touch)
	{
	}

	public override void OnTouchMove(TouchData touch)
	{		
		speed -= touch.deltaPosition.x * dragForce / Time.deltaTime;
	}

	/// <summary>
	/// Returns how far the row must move for its nearest slot to sit at world x 0, using the first
	/// or last slot past the ends; e.g. row x -3.2 with spacing 2 rounds 1.6 to slot 2, which sits
	/// at 0.8, giving -0.8.
	/// </summary>
	protected float GetDistanceFromNearestOption()
	{
		if (transform.position.x > 0)
		{
			return -menuSlots[0].transform.position.x;
		}
		
		if (transform.position.x < spacing*(menuSlots.Length - 1)*-1)
		{
			return -menuSlots[menuSlots.Length-1].transform.position.x;
		}

		float option = Mathf.Abs(transform.position.x/spacing);
		int roundedOption = Mathf.RoundToInt(option);
		return -menuSlots[roundedOption].transform.position.x;
	}

	void Update () 
	{
		Vector3 pos = transform.position;
		
		if(speed > 0f && speed > maxSpeed)
			speed = maxSpeed;
		else if (speed < 0f && speed < - maxSpeed)
			speed = -maxSpeed;

		pos.x += speed * Time.deltaTime;
		if ( pos.x > maxPos )
			pos.x = maxPos;
		else if ( pos.x < minPos )
			pos.x = minPos;
		this.transform.position = pos;
		speed*= menuDampening;
		
		float distanceFromNearestOption = GetDistanceFromNearestOption();
		speed += distanceFromNearestOption*menuTension;
		
		
		// Speed and alignment must both stay under their limits for over 0.1 seconds in a row
		// before the snap.
		if (Mathf.Abs(speed) < 0.01f && Mathf.Abs(distanceFromNearestOption) < 0.001f)
		{
			stillnessCounter += Time.deltaTime;
			if (stillnessCounter > 0.1f)
			{
				UIDisplay.SetActive(true);
				speed = 0f;
				pos.x = pos.x + distanceFromNearestOption;
				this.transform.position = pos;
			}
		}
		else
		{
			stillnessCounter = 0f;
			UIDisplay.SetActive(false);
		}
	}
}
