/*
 * Runs the prize gallery scene. On start it either plays a reveal for a newly won prize, chosen by
 * the static revealPrizeIndex and isPlacingRevealedPrize set before the scene loads, or begins
 * normally with entry audio and centres on the latest prize. Tapping a prize calls EmbiggenPrize,
 * which tweens it to largePrizePosition and fades in a glow. The next touch makes Update call
 * ShrinkPrize, which fades the glow, tweens the prize back, and restarts the menu in
 * OnShrinkPrizeComplete. scalingPrize and currentPrizeDisplay allow only one prize to animate at a
 * time, and iTween calls the completion methods by name on this object.
 */
using UnityEngine;

public class GallerySceneController : SceneController
{
  public static bool isPlacingRevealedPrize = false;  // static so that terminal can know when loading this scene whether we're revealing a prize
                                            // and whether it should play the special noise etc.
  
  public PrizeGalleryMenu prizeGalleryMenu;
  public Transform largePrizePosition;
  public tk2dSprite glowSprite;
  public static int revealPrizeIndex = -1; // The prize index to show when entering the scene with prize reveal mode.
  public bool DEBUG;
  public int DEBUGPuzzleID;
  
  protected PrizeRevealController newPrize;

  private Transform previousParent;
  /// <summary>
  /// Return scale and position for whichever prize is animating. Both the reveal path and the
  /// enlarge and shrink path overwrite these.
  /// </summary>
  private Vector3 initialScale;
  private Vector3 initialPosition;
  /// <summary>
  /// True during any grow or shrink tween and for 0.5 s after a grow. It blocks new enlarges and
  /// shrinks.
  /// </summary>
  private bool scalingPrize = false;
  /// <summary>
  /// The enlarged prize. While it is non-null, any touch in Update starts a shrink.
  /// </summary>
  private PrizeGalleryMenuOption currentPrizeDisplay = null;
  GameObject homeButton;
  
  
  public override void Start()
  {
    base.Start();

    allowBackpress = true;
    
    TrackingHelper.PrizeScreenArrival();
    homeButton = GameObject.Find("HomeButton");

    PersistentMenuMusic.StopMusic();
    AudioManager.Play("music");

	if (isPlacingRevealedPrize)
	{
	  HandleNewRevealedPrize();
	}
	else
	{
      BeginScene();
	}
  }

  // Update is called once per frame
  public override void Update()
  {
    base.Update();

    // Any click or touch counts, wherever it lands. The touch that enlarged the prize is ignored
    // because scalingPrize stays true until after the grow finishes.
    if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
    {
      if (currentPrizeDisplay && !scalingPrize)
      {
        ShrinkPrize();
      }
    }
  }

  protected void BeginScene()
  {
	// The first-visit audio plays once, because the profile flag is cleared immediately.
	if (ProfileManager.ActiveProfile.IsPrizeGalleryFirstPlay)
	{
	  AudioManager.Play("entry_first_play");
	  ProfileManager.ActiveProfile.IsPrizeGalleryFirstPlay = false;
	}
	else if (ProfileManager.ActiveProfile.HasCompletedAllPuzzleBoxes)
	{
	  AudioManager.Play("entry_game_complete_group");
	}
	else
	{
	  AudioManager.Play("entry_group");
	}

	// The latest prize has index PuzzleId - 1. For example, PuzzleId 3 centres on and gilds prize
	// 2. This is skipped when no puzzle is done.
	if (ProfileManager.ActiveProfile.PuzzleId > 0)
	{
	  PrizeGalleryMenuOption item = CentreMenuOnItem(ProfileManager.ActiveProfile.PuzzleId - 1);
	  item.pillowSprite.SetSprite("ss_galleryPillow_gold");
	}

	prizeGalleryMenu.StartMovement();
  }

  protected void HandleNewRevealedPrize()
  {
    // Input stays off for the whole reveal and is turned back on in
    // OnHandleNewRevealedPrizeComplete.
    touchController.enabled = false;

    prizeGalleryMenu.StopMovement(true);
    homeButton.SetActive(false);
    
    Debug.Log("Centre on prize with index: " + revealPrizeIndex);
    PrizeGalleryMenuOption menuOption = CentreMenuOnItem(revealPrizeIndex);
    menuOption.pillowSprite.SetSprite("ss_galleryPillow_gold");
    menuOption.GetComponent<Collider2D>().enabled = false;
    menuOption.SetAllowFloating(false);

    // Every child is forced active so the revealed prize's parts are visible on the pillow.
    for (int i = 0; i < menuOption.transform.childCount; i++)
    {
      menuOption.transform.GetChild(i).gameObject.SetActive(true);
    }

    // The slot position is recorded after centring. The prize then jumps to the large display and,
    // after 1 s, tweens back to that slot.
    initialScale = menuOption.transform.localScale;
    initialPosition = menuOption.transform.position;
    menuOption.transform.localScale = largePrizePosition.localScale;
    menuOption.transform.position = largePrizePosition.position;

    Utility.PerformAction(this, 1.0f, () =>
    {
      iTween.MoveTo(menuOption.gameObject, initialPosition, 1.0f);
      iTween.ScaleTo(menuOption.gameObject, iTween.Hash("scale", initialScale, "time", 1.0f, "oncompletetarget", this.gameObject, "oncomplete", "OnHandleNewRevealedPrizeComplete"));
    });
  }

  protected void OnHandleNewRevealedPrizeComplete()
  {
    // The menu is centred again to find the option and scroll it back to the middle before
    // re-enabling touch on it.
    PrizeGalleryMenuOption menuOption = CentreMenuOnItem(revealPrizeIndex);
    menuOption.GetComponent<Collider2D>().enabled = true;
    menuOption.SetAllowFloating(true);
    
    // The statics are reset so the next load of this scene starts normally.
    revealPrizeIndex = -1;
    isPlacingRevealedPrize = false;

    homeButton.SetActive(true);
    // Normal entry audio and menu movement start only after the reveal finishes.
    BeginScene();

    touchController.enabled = true;

    ApplicationModel.currentLevelID = -1;  // Reset this to stop a crash happening next time the scene loads
  }

  public void EmbiggenPrize(PrizeGalleryMenuOption prize)
  {
    // An enlarge is refused while another prize is enlarged or mid-tween.
    if (scalingPrize || currentPrizeDisplay)
      return;

	homeButton.GetComponent<Collider2D>().enabled = false;
    
    currentPrizeDisplay = prize;
    currentPrizeDisplay.SetPrizeSelected(true);

    scalingPrize = true;
    prizeGalleryMenu.StopMovement(true);
    // resetCounter is false, so the prize leaves from its current bobbing offset. The position
    // captured next includes that offset, and the shrink returns it there.
    prize.SetAllowFloating(false, false);

    initialScale = prize.transform.localScale;
    initialPosition = prize.transform.position;
    iTween.MoveTo(prize.gameObject, largePrizePosition.position, 1.0f);
    iTween.ScaleTo(prize.gameObject, iTween.Hash("scale", largePrizePosition.localScale, "time", 1.0f, "easetype", "easeInOutQuad", "oncompletetarget", this.gameObject, "oncomplete", "OnEmbiggenPrizeComplete"));

	  AudioManager.Play("select_prize_sfx");
  }

  public void OnEmbiggenPrizeComplete()
  {
    glowSprite.GetComponent<tk2dSpriteUtility>().FadeIn(0.5f);

    // The extra 0.5 s matches the glow fade, so a shrink cannot start before the glow is fully in.
    Utility.PerformAction(this, 0.5f, () =>
    {
      scalingPrize = false;
    });

	homeButton.GetComponent<Collider2D>().enabled = true;
  }

  public void ShrinkPrize()
  {
    // This guard stops Update from restarting the shrink every frame while a touch is held.
    if(scalingPrize)
      return;

    scalingPrize = true;

	homeButton.GetComponent<Collider2D>().enabled = false;

    glowSprite.GetComponent<tk2dSpriteUtility>().FadeOut(0.5f);
    // The move back waits until the glow has faded out.
    Utility.PerformAction(this, 0.5f, FadeComplete);
  }

  void FadeComplete()
  {
    iTween.MoveTo(currentPrizeDisplay.gameObject, initialPosition, 1.0f);
    iTween.ScaleTo(currentPrizeDisplay.gameObject, iTween.Hash("scale", initialScale, "time", 1.0f, "easetype", "easeInOutQuad", "oncompletetarget", this.gameObject, "oncomplete", "OnShrinkPrizeComplete"));

	  AudioManager.Play("dismiss_prize_sfx");
  }

  public void OnShrinkPrizeComplete()
  {
    // Floating resumes from the restored position without resetting its phase. The collider and
    // tassels come back through SetPrizeSelected(false).
    currentPrizeDisplay.SetAllowFloating(true, false);
    currentPrizeDisplay.SetPrizeSelected(false);
    prizeGalleryMenu.StartMovement();
    currentPrizeDisplay = null;
    scalingPrize = false;

	homeButton.GetComponent<Collider2D>().enabled = true;
  }

  protected PrizeGalleryMenuOption CentreMenuOnItem(int itemIndex)
  {
    PrizeGalleryMenuOption menuOption = prizeGalleryMenu.GetMenuOptionByPrizeIndex(itemIndex);
    Vector3 menuOptionPos = menuOption.transform.position;

    Debug.Log("Centre on prize " + itemIndex + " object name = " + menuOption.gameObject.name + " with pos = " + menuOptionPos);
    // Scrolls by -x on either side, so the item ends at the centre.
    if (menuOptionPos.x > 0)
      prizeGalleryMenu.ScrollByAmount(-menuOptionPos.x);
    else
      prizeGalleryMenu.ScrollByAmount(-menuOptionPos.x);

    return menuOption;
  }

  /// <summary>
  /// Override back button behaviour to return to the hub scene.
  /// </summary>
  public override void OnBackButtonPressed()
  {
    if (allowBackpress == false)
      return;
    // from backpress we don't want to reload the scene etc. otherwise requires change of behaviours. 
    // terminal will come up for no reason for player.
    SceneManager.LoadSceneWithLocale("HubScene");
  }
}
