/*
 * Lays out rows of slots inside one container, each holding a prize option, and scrolls the
 * container sideways as an endless carousel. Update applies the speed with a minimum while
 * auto-moving, a maximum, and per-frame damping. ScrollByAmount moves the container and then
 * RepositionMenuOptions wraps slots that pass half the menu width over to the other end of their
 * row. For each row, left and right hold the indices of the leftmost and rightmost slots. Drags
 * from the TouchController set the speed only while auto-moving.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrizeGalleryMenu : MonoBehaviour
{
  /// <summary>
  /// The smallest speed magnitude allowed while auto-moving.
  /// </summary>
  private const float minSpeed = 1.0f;

  public float spacing = 1.0f;
  /// <summary>
  /// Speed is multiplied by this once per frame, so the decay depends on frame rate.
  /// </summary>
  public float menuDampening = 0.9f;
  public int[] rowItemCounts;
  public float dragForce = 0.01f;
  public float rowOffset = 2;
  public GameObject menuOptionPrefab;
  public List<MenuSlot>[] menuSlots;
  public bool startMovingOnAwake = true;
  /// <summary>
  /// Maps a prize index to a position in menuOptions, which is also the slot number.
  /// </summary>
  public int[] itemIndices;
  public bool startLeft;
  public float maxSpeed;

  [HideInInspector]
  public bool allowDrag = true;
  
  protected Vector3 lastTouchPos = Vector3.zero;
  protected float speed = 0.0f;
  protected bool isAutoMoving = false;
  protected bool wasDragging = false;

  private float menuWidth = 0.0f;
  private GameObject menuSlotContainer;
  /// <summary>
  /// Per-row indices into menuSlots for the current leftmost and rightmost slots.
  /// </summary>
  private int[] left;
  private int[] right;
  private PrizeGalleryMenuOption[] menuOptions;
  private TouchController tc;
  
  public void Awake()
  {
    menuSlots = new List<MenuSlot>[rowItemCounts.Length];
    left = new int[rowItemCounts.Length];
    right = new int[rowItemCounts.Length];

    for (int i = 0; i < rowItemCounts.Length; ++i)
    {
      menuSlots[i] = new List<MenuSlot>(rowItemCounts[i]);
      left[i] = 0;
      // Slots are created left to right, so right starts at the last one. A row count of zero
      // would give -1 here, so every row needs at least one item.
      right[i] = rowItemCounts[i] - 1;
    }

    InitMenuSlots();

    if (startMovingOnAwake)
    {
      StartMovement();
    }
    
    // Subscribe to touch controller notifications.
    tc = FindObjectOfType<TouchController>();
    // A TouchController must exist in the scene before this subscribes.
    tc.defaultTouchDownHandler += OnTouchBegin;
    tc.defaultTouchMoveHandler += OnTouchMove;
    tc.defaultTouchUpHandler += OnTouchEnd;

  }

  public void Update()
  {
    if (isAutoMoving == true)
    {
      // For example, speed 0.3 becomes 1 and speed 0 becomes +1, so auto-motion never stalls.
      if (Mathf.Abs(speed) < minSpeed)
        speed = (speed >= 0) ? minSpeed : -minSpeed;
    }

    // Limit max speed.
    if (speed > 0 && speed > maxSpeed)
      speed = maxSpeed;
    else if (speed < 0 && speed < -maxSpeed)
      speed = -maxSpeed;

    ScrollByAmount(speed * Time.deltaTime);
    // Damping comes after the move. While auto-moving, the next frame lifts the speed back to ±1.
    // Otherwise a drag speed of 20 decays 18, 16.2, and so on.
    speed *= menuDampening;
  }

  public void ScrollByAmount(float amount)
  {
    Vector3 pos = menuSlotContainer.transform.position;
    pos.x += amount;
    menuSlotContainer.transform.position = pos;
    // Wrapping runs after every move, including the jumps made by the gallery's centring.
    RepositionMenuOptions();
  }

  public void StartMovement()
  {
    isAutoMoving = true;

    if (startLeft)
      speed = -1.0f;
    else
      speed = 1.0f;
  }

  /// <summary>
  /// Passing false keeps the current speed, so the menu coasts to a stop under damping.
  /// </summary>
  public void StopMovement(bool stopInstant = true)
  {
    if (stopInstant == true)
    {
      speed = 0.0f;
    }

    isAutoMoving = false;
  }

  private void InitMenuSlots()
  {
    float slotXPosition = 0.0f;
    menuSlotContainer = new GameObject();
    menuSlotContainer.transform.parent = transform;
    menuSlotContainer.transform.localPosition = new Vector3(slotXPosition, 0, 0);
    menuSlotContainer.name = "MenuSlotContainer";
    
    float earliestPos = 0;
    float latestPos = 0;

    int slot = 0;
    for (int i = 0; i < rowItemCounts.Length; ++i)
    {
      // Odd rows start half a spacing to the right, which staggers them. With spacing 1, row 1
      // starts at 0.5.
      slotXPosition = (i % 2) * (spacing * 0.5f);
      for (int j = 0; j < rowItemCounts[i]; ++j)
      {
        GameObject go = new GameObject();
        go.transform.parent = menuSlotContainer.transform;
        // Rows stack by rowOffset in y, and z is set to the row index for depth.
        go.transform.localPosition = new Vector3(slotXPosition, rowOffset * i, i);
        go.name = "MenuSlot" + slot;
        MenuSlot menuSlot = go.AddComponent<MenuSlot>();
        menuSlot.slotNumber = slot;
        menuSlot.rowNumber = i;
        menuSlots[i].Add(menuSlot);
        slotXPosition += spacing;


        ++slot;

        // Positions are recorded after the increment, so latestPos lies one spacing past the last
        // slot. For example, five slots at 0..4 give width 5, and an odd row gives 5.5.
        // earliestPos stays 0.
        if (slotXPosition < earliestPos)
          earliestPos = slotXPosition;

        if (slotXPosition > latestPos)
        {
          latestPos = slotXPosition;
        }

        GameObject goInstance = Instantiate(menuOptionPrefab);
        PrizeGalleryMenuOption menuItem = goInstance.GetComponent<PrizeGalleryMenuOption>();
        menuItem.transform.parent = menuSlot.transform;
        menuItem.transform.localPosition = Vector3.zero;
        // The pillow art cycles by column.
        menuItem.SetPillowIndex(j);
      }
    }

    menuWidth = latestPos - earliestPos;

    // Options are collected in hierarchy order, which follows creation order, so an option's index
    // equals its slot number.
    menuOptions = GetComponentsInChildren<PrizeGalleryMenuOption>();
    ShowItems();
  }

  private void RepositionMenuOptions()
  {
    for (int i = 0; i < rowItemCounts.Length; ++i)
    {
      // X is compared in world space against ±menuWidth/2, which assumes the menu is centred at
      // world x 0. The rightmost slot moves to one spacing left of the leftmost and becomes the
      // new left. With 5 slots, right 4 becomes left and right becomes 3.
      if (menuSlots[i][right[i]].transform.position.x > menuWidth * 0.5f)
      {
        Vector3 pos = menuSlots[i][right[i]].transform.position;
        pos.x = menuSlots[i][left[i]].transform.position.x - spacing;
        pos.z = i;
        menuSlots[i][right[i]].transform.position = pos;
        left[i] = right[i];
        if (right[i] != 0)
          right[i]--;
        else
          right[i] = rowItemCounts[i] - 1;
      }

      // This mirrors the check above. The leftmost slot past the left edge moves one spacing right
      // of the rightmost, and left steps forward, wrapping to 0.
      if (menuSlots[i][left[i]].transform.position.x < -menuWidth * 0.5f)
      {
        Vector3 pos = menuSlots[i][left[i]].transform.position;
        pos.x = menuSlots[i][right[i]].transform.position.x + spacing;
        pos.z = i;
        menuSlots[i][left[i]].transform.position = pos;
        right[i] = left[i];
        if (left[i] != rowItemCounts[i] - 1)
          left[i]++;
        else
          left[i] = 0;
      }
    }
  }

  /// <summary>
  /// Assigns and shows the prizes the active profile has won so far, in the fixed order given by itemIndices.
  /// </summary>
  private void ShowItems()
  {
    // The number of prizes shown is the profile's PuzzleId, or every puzzle def once all are
    // complete. itemIndices needs at least that many entries.
    int puzzleCount = ProfileManager.ActiveProfile.PuzzleId;
    if(ProfileManager.ActiveProfile.HasCompletedAllPuzzleBoxes)
      puzzleCount = PuzzleJewelHelper.GetPuzzleDefCount();

    for (int i = 0; i < puzzleCount; ++i)
    {
      menuOptions[itemIndices[i]].SetPrizeIndex(i);
      menuOptions[itemIndices[i]].ShowPrize();
    }
  }

  public PrizeGalleryMenuOption GetMenuOptionByPrizeIndex(int index)
  {
    // Out-of-range indices fall back to option 0 with a warning instead of throwing.
    if (index >= itemIndices.Length || itemIndices[index] >= menuOptions.Length)
    {
      Debug.LogWarning("PrizeGalleryMenu.GetMenuOptionByPrizeIndex: No matching item index from prize index " + index + " or item index exceeds menu option count. Returned menu option 0.");
      return menuOptions[0];
    }

    return menuOptions[itemIndices[index]];
  }

  public void OnTouchBegin(TouchData touch)
  {
	// Drags are ignored while the menu is stopped, for example during an enlarge or a reveal.
	if (isAutoMoving == false)
	  return;
 
    // Convert screen position to world position
    lastTouchPos = Camera.main.ScreenToWorldPoint(touch.position);
  }
 
  public void OnTouchEnd(TouchData touch)
  {
	if (isAutoMoving == false)
	  return;
    
    if (wasDragging == true)
    {
      AudioManager.Play("release_drag_sfx");
    }

    wasDragging = false;
  }

  public void OnTouchMove(TouchData touch)
  {
	if (isAutoMoving == false)
	  return;
    
    // Convert screen position to world position
    Vector3 conv_pos = Camera.main.ScreenToWorldPoint(touch.position);
    
    Vector3 delta = conv_pos - lastTouchPos;

      // The drag becomes a velocity. A delta of 0.5, dragForce 0.01 and a 0.02 s frame give 0.25,
      // which Update then raises to 1 in the drag direction.
      speed = (delta.x) * dragForce / Time.deltaTime;

    lastTouchPos = conv_pos;

    if (wasDragging == false)
    {
      AudioManager.Play("start_drag_sfx");
    }
    wasDragging = true;
  }
}
