/*
 * Runs the hub menu scene. It stops persistent menu music, focuses the circular menu on a static
 * index, starts hub music and registers two idle-timeout actions: bobbing the gallery button and
 * wiggling the menu. On a profile's first visit it hides the menu and gallery button, turns touch
 * off, and after half a second plays an intro movie clip. A frame trigger in that clip staggers
 * the menu slots and gallery button back in with particles, and completing the clip restores touch
 * and clears the first-visit flag. The gallery button appears only once the flying game has been
 * played.
 */
using UnityEngine;
using GAFInternal.Core;

public class HubSceneController : SceneController 
{
	public string introAnimationString;
	
	public uint menuAppearFrame = 0;
	public ParticleSystem[] menuAppearParticles = null;
	public GameObject menuHolder;
	public GameObject galleryButton;

	public Animation wiggleAnim;
	
	/// <summary>
	/// Static, so it keeps its value across scene loads. Awake hands it to the menu display as the
	/// option to focus.
	/// </summary>
	public static int focusOnIndex = 0;
	
	protected GAF.Core.GAFMovieClip introAnimation;
	
	protected string puzzleIdString;
	
	private CircularMenuDisplayHandler menuDisplay;
	
	public override void Awake()
	{
		base.Awake();
		
		//may have started in here
		PersistentMenuMusic.StopMusic();
		
		menuDisplay = FindObjectOfType<CircularMenuDisplayHandler>();
		menuDisplay.focusOption = focusOnIndex;
	}
	
	// Use this for initialization
	public override void Start() 
	{
		base.Start();
		
		AudioManager.Play("music");
		
		puzzleIdString = ProfileManager.ActiveProfile.PuzzleId.ToString();

		AudioManager.GetTimeoutTrigger().timeoutAudioID = "timeout";
		AudioManager.GetTimeoutTrigger ().callbacks.Add (new TimedAction (BobGalleryButton, 0f, "gallery_timeout"));
		AudioManager.GetTimeoutTrigger ().callbacks.Add (new TimedAction (PlayWiggle, 0.5f, "pick_level_timeout"));
		AudioManager.TimeoutEnabled = true;
		// When this is the first visit, the block below hides the button again until the intro has
		// played.
		galleryButton.SetActive(!ProfileManager.ActiveProfile.IsFlyingGameFirstPlay);
		
		if (ProfileManager.ActiveProfile.IsHubSceneFirstPlay) 
		{
			GameObject introObj = Instantiate(Resources.Load<GameObject>(introAnimationString));
			introObj.transform.SetParent(transform, true);
			introAnimation = introObj.GetComponent<GAF.Core.GAFMovieClip>();

			touchController.touchEnabled = false;
			menuHolder.SetActive (false);
			galleryButton.SetActive (false);
			
			Utility.PerformAction(this, 0.5f, ()=>
			{
				AudioManager.Play("entry");
				introAnimation.gameObject.SetActive(true);
				introAnimation.addTrigger (MenuItemsAppear, menuAppearFrame);
				GAFAnimationUtility.Play(introAnimation, "Default", OnIntroAnimationComplete);
			});

			AudioManager.TimeoutEnabled = true;
		}
		
		allowBackpress = true;
	}
	
	public override void OnBackButtonPressed()
	{
		if(!allowBackpress)
		{
			return;
		}
		
		// Cleared first so that repeated presses can't start a second scene load.
		allowBackpress = false;
		touchController.enabled = false;
		SceneManager.LoadSceneWithLocale("ProfileSelectScene");
	}

	protected void PlayWiggle()
	{
		// Wiggles only when the menu is nearly still (absolute speed under 0.01), so the hint
		// doesn't play over a spin.
		if (Mathf.Abs (this.menuDisplay.speed) < 0.01f) 
		{
			this.wiggleAnim.Play ("Wiggle");
		}
	}
	
	protected void OnIntroAnimationComplete()
	{
		introAnimation.gameObject.SetActive(false);
		menuHolder.SetActive (true);
		if(!ProfileManager.ActiveProfile.IsFlyingGameFirstPlay)
		{
			galleryButton.SetActive (true);
		}
		touchController.touchEnabled = true;
		ProfileManager.ActiveProfile.IsHubSceneFirstPlay = false;
	}
	
	protected void MenuItemsAppear(GAFInternal.Core.GAFBaseClip clip)
	{
		menuHolder.SetActive (true);
		CircularMenuDisplayHandler dispHandle = this.menuHolder.GetComponentInChildren<CircularMenuDisplayHandler> ();
		
		// Animates only the first two slots and the last one. menuAppearParticles needs at least
		// three entries, one per slot in order.
		MenuSlot[] slots = new MenuSlot[] {dispHandle.menuSlots[0], dispHandle.menuSlots[1], dispHandle.menuSlots[dispHandle.menuSlots.Length-1]};
		
		float delay = 0;
		float timeBetweenAppear = 0.16F;
		
		// Appearances are staggered 0.16 s apart: slots at 0, 0.16 and 0.32 s, then the gallery
		// button at 0.48 s.
		for(int i = 0; i < slots.Length; ++i)
		{
			// Copied into loop-local variables so each delayed lambda captures its own slot and
			// particle system.
			MenuSlot slot = slots[i];
			ParticleSystem pSystem = this.menuAppearParticles [i];

			// Hidden first so that activating it later triggers its appear animation.
			slot.gameObject.SetActive (false);
			Utility.PerformAction (this, delay, ()=> 
			                       {
				PlayItemAppearAnimation(slot.gameObject, pSystem);
			});
			delay += timeBetweenAppear;
		}
		
		if(!ProfileManager.ActiveProfile.IsFlyingGameFirstPlay)
		{
			Utility.PerformAction (this, delay, ()=>
			                       {
				// The gallery button reuses the last particle system, which is the third slot's
				// when the array has exactly three entries.
				PlayItemAppearAnimation(this.galleryButton, this.menuAppearParticles[this.menuAppearParticles.Length-1]);
			});
		}
	}
	
	protected void PlayItemAppearAnimation(GameObject item, ParticleSystem particles)
	{
		// A ButtonAnimation pops itself in when enabled, so these items only need activating.
		// Other items are scaled up from zero here.
		if (null != item.GetComponent<ButtonAnimation>()) 
		{
			item.SetActive (true);
		} 
		else 
		{
			Vector3 initialScale = item.transform.localScale;
			item.transform.localScale = Vector3.zero;
			item.SetActive(true);
			
			iTween.ScaleTo(item,iTween.Hash("scale", initialScale, "time", 0.4f, "easetype", iTween.EaseType.easeOutBack));
		}
		
		// Particles sit at the item's position, moved one unit toward negative z.
		particles.transform.position = new Vector3(item.transform.position.x, item.transform.position.y, item.transform.position.z-1f) ;
		particles.Play();	
	}

	protected void BobGalleryButton()
	{
		// The bob lasts as long as the gallery timeout clip, so the button returns to size when
		// that audio ends.
		this.galleryButton.GetComponent<ButtonAnimation>().Attract (AudioManager.GetClip("gallery_timeout").clip.length);
	}
}
