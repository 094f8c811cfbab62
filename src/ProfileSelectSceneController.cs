/*
 * Runs the profile select screen. Tapping a stored slot selects it and shows the play and delete
 * buttons. Tapping an empty slot hides all slot buttons in a staggered animation, moves that
 * button to the text input spot, scales it up and opens the on-screen keyboard. Done then creates
 * the profile and selects it, while Cancel goes back to the list. Colliders are switched off and
 * on around touches, the delete dialog and the focus animations so that only one action runs at a
 * time, and touchController is disabled before each scene load here. The audio timeout, which
 * replays a prompt and animates the play button, is turned on when a stored profile is selected.
 */
using UnityEngine;

public class ProfileSelectSceneController : SceneController
{
    /// <summary>
    /// Play button.
    /// </summary>
	public GameObject playButton;

    /// <summary>
    /// Delete button.
    /// </summary>
	public GameObject deleteButton;

    /// <summary>
    /// Done button for the new user UI.
    /// </summary>
    public GameObject doneButton;

    /// <summary>
    /// Cancel button for the new user UI.
    /// </summary>
    public GameObject cancelButton;

    /// <summary>
    /// Privacy button.
    /// </summary>
	public GameObject privacyButton;

    /// <summary>
    /// Credits button.
    /// </summary>
    public GameObject creditsButton;
	
	/// <summary>
    /// Start text.
    /// </summary>
	public GameObject pickAPlayer;

    /// <summary>
    /// Privacy overlay.
    /// </summary>
    public GameObject privacyOverlay;

    /// <summary>
    /// Profile select buttons.
    /// </summary>
    public ProfileSelectButton[] profileSelectButtons;

    /// <summary>
    /// Confirmation dialogue component.
    /// </summary>
    public ConfirmationDialogue confirmationDialogue;

    /// <summary>
    /// Text input profile button transform.
    /// </summary>
    public Transform textInputProfileButtonTransform;

    /// <summary>
    /// Particles to show which profile is selected
    /// </summary>
    public ParticleSystem selectedParticles;

    /// <summary>
    /// Offset of the selection particles
    /// </summary>
    public Vector2 selectedParticlesOffset = Vector2.up;

    private KeyboardController keyboardController;

    /// <summary>
    /// A value of -1 means nothing is selected. It is kept in step with currentSelectedProfile and
    /// is also the slot id passed to ProfileManager.
    /// </summary>
    private int currentSelectedProfileIndex = -1;
    private ProfileSelectButton currentSelectedProfile;
    /// <summary>
    /// The focused button's position and click-effect scale, saved by FocusSelectedProfileButton
    /// and restored when focus ends.
    /// </summary>
    private Vector3 originalProfileButtonPos;
    private Vector3 originalProfileButtonScale;
    private Collider2D[] profileColliders;
    /// <summary>
    /// True from the end of the focus animation until UnfocusSelectedProfileButton. While it is
    /// set, focus changes, back presses and taps on the focused slot are handled as text entry.
    /// </summary>
    private bool inputting = false;

    private bool checkMarkVOPlayed = false;
    /// <summary>
    /// Reset when new-profile entry starts and set when the keyboard closes normally.
    /// </summary>
    private bool keyboardComplete = false;

    /// <summary>
    /// Remembers whether the timeout was on, so closing the privacy overlay can restore it.
    /// </summary>
    private bool audioTimeoutEnabled = false;
    /// <summary>
    /// Whether the keyboard should be showing, used to reopen it after the app resumes.
    /// </summary>
    private bool keyboardOpen = false;


    public KeyboardController KeyboardController
    {
        get { return keyboardController; }
    }

    public override void Awake()
    {
        base.Awake();
        keyboardController = GetComponent<KeyboardController>();

        // The collider array shares its indices with profileSelectButtons, and
        // EnableProfileColliders also treats each index as a slot id for
        // ProfileManager.ProfileExists.
        profileColliders = new Collider2D[profileSelectButtons.Length];
        for(int i=0; i<profileSelectButtons.Length; i++)
        {
            profileColliders[i] = profileSelectButtons[i].GetComponent<Collider2D>();
        }

        // Play and delete start hidden until a stored profile is selected.
        ShowProfileButtons(false);
        doneButton.SetActive(false);
        cancelButton.SetActive(false);

        allowBackpress = true;
    }

    public override void Start()
    {
        base.Start();

        allowBackpress = true;

        // OnEntryAudioPlayed is attached to the entry audio as a timed action.
        AudioManager.Play("entry_group", 0, new TimedAction(OnEntryAudioPlayed, 1f));

        AudioTimeoutTrigger timeoutTrigger = AudioManager.GetTimeoutTrigger();
        timeoutTrigger.timeoutAudioID = "play_timeout";
        timeoutTrigger.callbacks.Add(new TimedAction(AttractPlayButton, 0.2f));
        // The trigger is set up to replay play_timeout and animate the play button, but it stays
        // off until OnProfileSelected enables it.
        AudioManager.TimeoutEnabled = false;
    }

    public override void OnApplicationPause(bool paused)
    {
        base.OnApplicationPause(paused);
        if(!paused && keyboardOpen)
        {
            // Reopens the keyboard prefilled with the text typed so far, so entry continues where
            // it left off.
            keyboardController.OpenKeyboard(keyboardController.currentEnteredText);
        }
    }

    public override void OnApplicationFocus(bool hasFocus)
    {
        // During text entry the base focus handling is bypassed; the screen is only unpaused and
        // the autorotate setting reapplied.
        if(!inputting)
        {
            base.OnApplicationFocus(hasFocus);
        }
        else
        {
            if(IsPaused)
            {
                Unpause();
            }
            SetUnityAutorotateSetting();
        }
    }

    public void DisableProfileColliders(int enabledColliderIndex = -1)
    {
        // The default of -1 matches no index, so every slot collider is disabled.
        // DisableProfileColliders(2) disables slots 0, 1 and 3 and leaves slot 2 as it was.
        for(int i=0; i<profileColliders.Length; i++)
        {
            if(i != enabledColliderIndex)
            {
                profileColliders[i].enabled = false;
            }
        }

        deleteButton.GetComponent<Collider2D>().enabled = false;
        playButton.GetComponent<Collider2D>().enabled = false;
        privacyButton.GetComponent<Collider2D>().enabled = false;
        creditsButton.GetComponent<Collider2D>().enabled = false;
    }

    public void EnableProfileColliders()
    {
        for(int i=0; i<profileColliders.Length; i++)
        {
            if(currentSelectedProfile == null)
            {
                profileColliders[i].enabled = true;
                continue;
            }

            // A selected slot that holds stored data stays disabled. Example: with slot 1 selected
            // and holding a profile, colliders 0, 2 and 3 are enabled and 1 is left off; a
            // selected empty slot is enabled too.
            if(i != currentSelectedProfileIndex || !ProfileManager.ProfileExists(i))
            {
                profileColliders[i].enabled = true;
            }
        }

        deleteButton.GetComponent<Collider2D>().enabled = true;
        playButton.GetComponent<Collider2D>().enabled = true;
        privacyButton.GetComponent<Collider2D>().enabled = true;
        creditsButton.GetComponent<Collider2D>().enabled = true;
    }

    public void OnEntryAudioPlayed()
    {
        bool hasProfile = false;
        // Checks the four slot ids 0 to 3; the delete prompt plays only if at least one of them
        // holds a profile.
        for(int i=0; i<4; i++)
        {
            if(ProfileManager.ProfileExists(i))
            {
                hasProfile = true;
                break;
            }
        }

        if(hasProfile)
        {
            AudioManager.Play("delete_prompt", 1);
        }

    }

    public void OnPrivacyPressed()
    {
        // The Unity object test on privacyOverlay also skips the whole action when no overlay is
        // assigned.
        if (touchController.enabled && privacyOverlay)
        {
            AudioManager.Stop("vox", false);
            DisableProfileColliders();
            AudioManager.TimeoutEnabled = false;
            privacyOverlay.SetActive(true);
        }
    }

    public void OnPrivacyClosed()
    {
        if (touchController.enabled && privacyOverlay)
        {
            EnableProfileColliders();
            // Restores the timeout to whatever it was before the overlay opened, rather than
            // forcing it on.
            AudioManager.TimeoutEnabled = audioTimeoutEnabled;
            privacyOverlay.SetActive(false);
        }
    }

    public void LoadPrivacyPolicy()
    {
        if (touchController.enabled)
        {
            // Disabling touch first means repeated taps during the scene load do nothing, since
            // each of these entry points checks it.
            touchController.enabled = false;
            // The static flag tells the privacy scene whether to show the EULA or the privacy
            // policy.
            PrivacySceneController.isEULA = false;
            SceneManager.LoadSceneSkipLocaleLoad("PrivacyScene", true);
        }
    }

    public void LoadEula () 
    {
        if (touchController.enabled)
        {
            touchController.enabled = false;
            PrivacySceneController.isEULA = true;
            SceneManager.LoadSceneSkipLocaleLoad("PrivacyScene", true);
        }
    }

    public void OnCreditsPressed()
    {
        if (touchController.enabled)
        {
            touchController.enabled = false;
            SceneManager.LoadSceneSkipLocaleLoad("CreditsScene", true);
        }
    }

    protected void ShowProfileButtons(bool showButtons)
    {
        if(showButtons)
        {
            // Showing activates both buttons at once, while hiding goes through the Disable
            // animation.
            playButton.SetActive(showButtons);
            deleteButton.SetActive(showButtons);
        }
        else
        {
            playButton.GetComponent<ButtonAnimation>().Disable(null);
            deleteButton.GetComponent<ButtonAnimation>().Disable(null);
        }
    }

    protected void FocusSelectedProfileButton()
    {
        ButtonOnClickButtonEffect buttonEffect = currentSelectedProfile.GetComponent<ButtonOnClickButtonEffect>();

        // Saved before anything changes, so UnfocusSelectedProfileButton and
        // OnProfileUnfocusComplete can put the button back.
        originalProfileButtonPos = currentSelectedProfile.transform.position;
        originalProfileButtonScale = currentSelectedProfile.GetComponent<ButtonOnClickButtonEffect>().InitialScale;

        // The click effect's InitialScale is set to the same size the tween scales the button to.
        buttonEffect.InitialScale = textInputProfileButtonTransform.transform.localScale;
        currentSelectedProfile.transform.position = textInputProfileButtonTransform.position;
        // Off during the tween; OnProfileFocusComplete turns it back on.
        currentSelectedProfile.GetComponent<Collider2D>().enabled = false;
        currentSelectedProfile.gameObject.SetActive(true);
        cancelButton.SetActive(true);
        // iTween calls OnProfileFocusComplete by name on this object when the scale tween ends, so
        // renaming that method breaks the flow.
        iTween.ScaleTo(currentSelectedProfile.gameObject, iTween.Hash("scale", textInputProfileButtonTransform.transform.localScale, "time", 0.25f, "easetype", iTween.EaseType.easeOutBack, "oncompletetarget", gameObject, "oncomplete", "OnProfileFocusComplete"));
    }

    protected void OnProfileFocusComplete()
    {
        OpenKeyboard();
        inputting = true;
        // Re-enabled so that tapping the focused button reaches OnNewProfileSelected, which
        // reopens the keyboard while inputting.
        currentSelectedProfile.GetComponent<Collider2D>().enabled = true;
    }

    protected void UnfocusSelectedProfileButton()
    {
        // Cleared first, so taps and back presses during the exit animation are no longer handled
        // as text entry.
        inputting = false;
        currentSelectedProfile.GetComponent<ButtonOnClickButtonEffect>().InitialScale = originalProfileButtonScale;
        currentSelectedProfile.GetComponent<ButtonAnimation>().Disable(OnProfileUnfocusComplete);
    }

    protected void OnProfileUnfocusComplete()
    {
        privacyButton.SetActive(true);
        creditsButton.SetActive(true);
        pickAPlayer.SetActive(true);

        currentSelectedProfile.transform.position = originalProfileButtonPos;
        doneButton.GetComponent<ButtonAnimation>().Disable(null);
        cancelButton.GetComponent<ButtonAnimation>().Disable(null);

        EnableProfileColliders();
        // IsProfile is true only when CompleteWithProfileName created a profile and Initialise
        // found it, in which case the new profile is selected right away. Otherwise the slot is
        // deselected and play and delete stay hidden.
        if(currentSelectedProfile.IsProfile)
        {
            OnProfileSelected(currentSelectedProfileIndex);
        }
        else
        {
            DeselectCurrentProfile();
            ShowProfileButtons(false);
        }
        

        // The buttons reappear at 0, 0.1, 0.2 and 0.3 seconds; this code addresses exactly four
        // buttons.
        profileSelectButtons[0].gameObject.SetActive(true);
        Utility.PerformAction(this, 0.1f, () => { profileSelectButtons[1].gameObject.SetActive(true); });
        Utility.PerformAction(this, 0.2f, () => { profileSelectButtons[2].gameObject.SetActive(true); });
        Utility.PerformAction(this, 0.3f, () => { profileSelectButtons[3].gameObject.SetActive(true); });
    }

    public void OnProfileSelected(int profileNumber)
    {
        // Ignored while touch is off or the delete dialog is open; the call from
        // OnProfileUnfocusComplete also depends on touch being enabled.
        if(!touchController.enabled || confirmationDialogue.gameObject.activeSelf)
        {
            return;
        }

        // Reselecting the same slot skips the deselect, so the sprite, particles and timeout are
        // simply applied again.
        if(currentSelectedProfile != null && profileNumber != currentSelectedProfileIndex)
        {
            DeselectCurrentProfile();
        }

        Debug.Log("Profile " + profileNumber + " selected.");
        currentSelectedProfileIndex = profileNumber;
        currentSelectedProfile = profileSelectButtons[profileNumber];
        currentSelectedProfile.SetSelectedState(true);

        if(selectedParticles != null)
        {
            selectedParticles.transform.position = currentSelectedProfile.transform.position + new Vector3(selectedParticlesOffset.x, selectedParticlesOffset.y, -1f);
            selectedParticles.Play();
        }

        ShowProfileButtons(true);

        AudioManager.Play("play_timeout", 3);
        // The play button is animated half a second after selection, and the timeout trigger
        // repeats that later.
        Utility.PerformAction(this, 0.5f, AttractPlayButton);
        AudioManager.TimeoutEnabled = true;
        audioTimeoutEnabled = true;

        // SetSelectedState(true) already turned this slot's collider off, and
        // EnableProfileColliders leaves it off for a stored profile.
        EnableProfileColliders();
    }

    public void AttractPlayButton()
    {
        playButton.GetComponent<ButtonAnimation>().Attract();
    }

    public void OnNewProfileSelected(int profileNumber)
    {
        //If inputting, the new profile buttons double as the keyboard open/close button.
        if(touchController.enabled && inputting)
        {
            // While inputting, only the focused button's collider can reach this method; tapping
            // it reopens a hidden keyboard with the text typed so far.
            if(!keyboardController.KeyboardActive)
            {
                keyboardController.OpenKeyboard(keyboardController.currentEnteredText);
                keyboardOpen = true;
            }
            // Turned back on because ProfileSelectButton.OnTouchEnd disabled it.
            currentSelectedProfile.GetComponent<Collider2D>().enabled = true;
        }
        else if(touchController.enabled && currentSelectedProfileIndex != profileNumber && !confirmationDialogue.gameObject.activeSelf)
        {
            // Check Device Free Memory (Not enough space scenario)
			if(!CheckDeviceMemoryWithAlert("Low Disk Space", "You don't have enough disk space to create a profile. Please free up some disk space and try again."))
			{
				// OnTouchBegin disabled the other colliders, so they are restored before
				// returning.
				EnableProfileColliders();
				return;
			}

            if(currentSelectedProfile != null)
            {
                // Any currently selected stored profile is dropped first, which also hides play
                // and delete and stops the timeout.
                DeselectCurrentProfile();
                ShowProfileButtons(false);
            }

            keyboardComplete = false;

            DisableProfileColliders();
            privacyButton.GetComponent<ButtonAnimation>().Disable(null);
            creditsButton.GetComponent<ButtonAnimation>().Disable(null);
            pickAPlayer.GetComponent<ButtonAnimation>().Disable(null);

            currentSelectedProfileIndex = profileNumber;
            currentSelectedProfile = profileSelectButtons[profileNumber];
            // Marks the slot as current without the selected sprite; SetSelectedState(false)
            // leaves the collider untouched.
            currentSelectedProfile.SetSelectedState(false);

            profileSelectButtons[0].GetComponent<ButtonAnimation>().Disable(null);
            Utility.PerformAction(this, 0.1f, () => { profileSelectButtons[1].GetComponent<ButtonAnimation>().Disable(null); });
            Utility.PerformAction(this, 0.2f, () => { profileSelectButtons[2].GetComponent<ButtonAnimation>().Disable(null); });
            // Only the last button's Disable carries a callback, so FocusSelectedProfileButton
            // starts after the fourth hide animation, at least 0.3 seconds in.
            Utility.PerformAction(this, 0.3f, () => { profileSelectButtons[3].GetComponent<ButtonAnimation>().Disable(FocusSelectedProfileButton); });
        }
    }

    public void DeselectCurrentProfile()
    {
        // Requires currentSelectedProfile to be set, since it is dereferenced here.
        currentSelectedProfile.SetSelectedState(false);
        currentSelectedProfile = null;
        currentSelectedProfileIndex = -1;

        AudioManager.TimeoutEnabled = false;
        audioTimeoutEnabled = false;
    }

    public void OnDeletePressed()
    {
        if(currentSelectedProfile && !confirmationDialogue.gameObject.activeSelf)
        {
            DisableProfileColliders();
            ShowProfileButtons(false);

            // Both handlers are added here and each callback removes both, so no handler is left
            // behind to run twice the next time the dialog opens.
            confirmationDialogue.ConfirmationEvent += ConfirmDeletionCallback;
            confirmationDialogue.CancelledEvent += CancelDeletionCallback;

            confirmationDialogue.Open();

            privacyButton.SetActive(false);
            creditsButton.SetActive(false);

            AudioManager.Play("delete_confirm", 5);
            AudioManager.TimeoutEnabled = false;
        }
    }

    public void ConfirmDeletionCallback()
    {
        confirmationDialogue.ConfirmationEvent -= ConfirmDeletionCallback;
        confirmationDialogue.CancelledEvent -= CancelDeletionCallback;

        // Uses the index before DeselectCurrentProfile resets it to -1, so the order of these
        // three calls matters.
        ProfileManager.ClearProfileDataWithID(currentSelectedProfileIndex);
        currentSelectedProfile.ClearProfile();
        DeselectCurrentProfile();

        privacyButton.SetActive(true);
        creditsButton.SetActive(true);

        EnableProfileColliders();

        AudioManager.Stop("vox", true);
        AudioManager.Play("yes", 2);
    }

    public void CancelDeletionCallback()
    {
        EnableProfileColliders();

        confirmationDialogue.ConfirmationEvent -= ConfirmDeletionCallback;
        confirmationDialogue.CancelledEvent -= CancelDeletionCallback;

        privacyButton.SetActive(true);
        creditsButton.SetActive(true);

        ShowProfileButtons(true);

        AudioManager.Stop("vox", true);
        AudioManager.Play("no", 2);
        // Turned back on because the profile is still selected after cancelling;
        // audioTimeoutEnabled is still true from OnProfileSelected.
        AudioManager.TimeoutEnabled = true;
    }

    public void OnPlayPressed()
    {
        if(currentSelectedProfile && touchController.enabled)
        {
            // ProfileManager.ActiveProfile was set when the slot was tapped or when the profile
            // was created.
            touchController.enabled = false;
            SceneManager.LoadLevelWithLoadingScene("HubScene", true,null,"DefaultLoadingScene");
        }
    }

    public void OnDonePressed()
    {
        // The colliders go off first so a second tap on Done or Cancel can't run completion twice.
        // The name is taken from the keyboard's own entered text.
        SetKeyboardButtonColliders(false);
        CompleteWithProfileName(keyboardController.currentEnteredText);
    }

    public void OnCancelPressed()
    {
        SetKeyboardButtonColliders(false);

        if(keyboardController.KeyboardActive)
        {
            // Replaces OnKeyboardComplete as the close handler, so closing the keyboard leads to
            // cancel and unfocus; if the keyboard is already hidden, that path runs directly.
            keyboardController.KeyboardClosedEvent = OnKeyboardCanceled;
            keyboardController.CloseKeyboard();
        }
        else
        {
            OnKeyboardCanceled(string.Empty);
        }

    }

    public void OpenKeyboard()
    {
        checkMarkVOPlayed = false;
        keyboardController.TextChangedEvent = OnTextChanged;
        keyboardController.KeyboardClosedEvent = OnKeyboardComplete;
        // The name label's length caps typed input, so KeyboardController rolls back anything
        // longer than the label can hold.
        keyboardController.maxInputStringLength = currentSelectedProfile.NameTextMeshLength;
        keyboardController.Open();
        keyboardOpen = true;
        AudioManager.Play("keyboard_prompt", 1);
    }

    public void OnTextChanged(string newText)
    {
        // The done prompt plays once per keyboard opening, on the first text change.
        if(!checkMarkVOPlayed)
        {
            AudioManager.Play("done_prompt", 2);
            checkMarkVOPlayed = true;
        }

        currentSelectedProfile.OnTextChanged(newText);


        // The Done button shows only when there is text to save.
        if(string.IsNullOrEmpty(newText))
        {
            doneButton.GetComponent<ButtonAnimation>().Disable(null);
        }
        else
        {
            doneButton.SetActive(true);
        }
    }

    public void OnKeyboardCanceled(string newText)
    {
        // Clears the typed text from the button and marks it as holding no profile, so unfocus
        // then deselects the slot.
        currentSelectedProfile.ClearProfile();
        UnfocusSelectedProfileButton();
        keyboardOpen = false;
    }

    public void OnKeyboardComplete(string newText)
    {
        // Closing the keyboard normally does not create the profile; only Done does that.
        keyboardOpen = false;
        if(!keyboardComplete)
        {
            keyboardComplete = true;
        }
    }

    protected void CompleteWithProfileName(string name)
    {
        SetKeyboardButtonColliders(false);

        // An empty name creates nothing; unfocus then finds IsProfile false and deselects the
        // slot.
        if(!string.IsNullOrEmpty(name))
        {
            ProfileManager.CreateNewProfile(currentSelectedProfileIndex, name);
            currentSelectedProfile.Initialise();
            TrackingHelper.ProfileCreated(currentSelectedProfileIndex);
        }

        UnfocusSelectedProfileButton();
    }

    protected void SetKeyboardButtonColliders(bool isEnabled)
    {
        doneButton.GetComponent<Collider2D>().enabled = isEnabled;
        cancelButton.GetComponent<Collider2D>().enabled = isEnabled;
    }

    public override void OnBackButtonPressed()
    {
        if(!allowBackpress) return;

        // The back cases are checked in order: cancel text entry when the keyboard is hidden,
        // close the privacy overlay, cancel the delete dialog, and otherwise leave for the title
        // screen.
        if(inputting && keyboardController != null && !keyboardController.KeyboardActive)
        {
            OnCancelPressed();
        }

        else if (privacyOverlay.activeSelf)
        {
            OnPrivacyClosed();
        }

        else if(confirmationDialogue.gameObject.activeSelf)
        {
            confirmationDialogue.Cancelled();
        }

        else
        {
            // Both go off so that repeated back presses or taps during the load do nothing.
            allowBackpress = false;
            touchController.enabled = false;
            SceneManager.LoadSceneWithLocale("TitleScene");
        }
    }

    /// <summary>
    /// Asks for 64 * 1024 * 1024 = 67,108,864 bytes of free space. When that much isn't free, the
    /// alert is shown and false tells the caller to abort.
    /// </summary>
    private bool CheckDeviceMemoryWithAlert(string title, string message)
	{
		// profile creation requires 64 MB of free space
		if(!NativeBridge.CheckDeviceHasFreeMemory(64 * 1024 * 1024)){
			NativeBridge.DisplayAlertDialogue(title, message, "OK");
			return false;
		}
		
		return true;
	}
}
