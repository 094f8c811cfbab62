/*
 * Runs the puzzle box scene from load to prize reveal. Start loads the current puzzle into the
 * PuzzleBoxController and the jewel dock. It then registers timeout attract pulses and plays an
 * intro voice-over chosen by profile state. When the box controller reports completion,
 * OnPuzzleComplete records the prize, advances the profile's puzzle id and clears the collected
 * jewels. That starts a timed chain: completion voice-over, OnJewelsPlacedVoComplete, the box
 * opening, the prize reveal and finally the gallery scene. The back button asks for confirmation
 * before returning to the hub.
 */
using UnityEngine;
using System.Collections.Generic;

public class PuzzleBoxSceneController : SceneController
{
	public PuzzleBoxController puzzleBoxController;
	public Animation puzzleBoxAnimation;
	public JewelDock jewelDock;
	public tk2dSprite prizeSprite;
	public GameObject ui;
	protected PrizeRevealController prizeInstRevealController;
    public ParticleSystem revealParticles;
    public ParticleSystem transitionParticles;

    [HideInInspector]
	public string puzzleNumber = "0";

#region Debug

	[Header( "Debug" )]
	public PuzzleDef DEBUGPuzzleDef;
	public bool DEBUGLoadDebugPuzzleDef;
	public bool DEBUGGiveAllJewelsOnLoad;

#endregion

	public override void Start()
	{
		base.Start();
		allowBackpress = true;

		puzzleNumber = ProfileManager.ActiveProfile.PuzzleId.ToString();

		// Removes the edit-mode helper object if the scene contains one.
		PuzzleBoxMaker puzzleBoxMaker = GameObject.FindObjectOfType<PuzzleBoxMaker>();
		if( puzzleBoxMaker != null )
		{
			GameObject.Destroy( puzzleBoxMaker.gameObject );
		}

		LoadCurrentPuzzle();

		// Registers four attract pulses alternating left and right doors, all tagged "timeout_1a".
		// The filter is a lambda, so the outline state is re-read each time the trigger evaluates
		// it.
		AudioTimeoutTrigger timeoutTrigger = AudioManager.GetTimeoutTrigger();
		timeoutTrigger.timeoutAudioID = "timeout_group";
		timeoutTrigger.callbacks.Add( new TimedAction( puzzleBoxController.PlayLeftJewelsAttract, 0.15f, "timeout_1a" ) );
		timeoutTrigger.callbacks.Add( new TimedAction( puzzleBoxController.PlayRightJewelsAttract, 0.27f, "timeout_1a" ) );
		timeoutTrigger.callbacks.Add( new TimedAction( puzzleBoxController.PlayLeftJewelsAttract, 0.54f, "timeout_1a" ) );
		timeoutTrigger.callbacks.Add( new TimedAction( puzzleBoxController.PlayRightJewelsAttract, 0.82f, "timeout_1a" ) );
		timeoutTrigger.filters.Add( "hasSlotsWithNoOutlines", () => { return puzzleBoxController.HasSlotsWithNoOutlines; } );

        // Every tenth puzzle id (0, 10, 20, ...) is treated as a first play and gets the tutorial
        // intro.
        if( ProfileManager.ActiveProfile.PuzzleId % 10 == 0 ) ProfileManager.ActiveProfile.IsJewelBoxGameFirstPlay = true;

        List<object> args = new List<object>();
        // The first argument re-enables the timeout 1s in. The following pairs pass a name then a
        // value, such as whether any unguided slot remains.
        args.Add( new TimedAction( () => { AudioManager.TimeoutEnabled = true; }, 1f ) );
        args.Add( "hasSlotsWithNoOutlines" );
        args.Add( puzzleBoxController.HasSlotsWithNoOutlines );

        if( ProfileManager.ActiveProfile.IsJewelBoxGameFirstPlay )
        {
            args.Add( "firstNoOutlines" );
            // Only puzzle 10 marks this as the first puzzle without outlines in the tutorial path.
            args.Add( ProfileManager.ActiveProfile.PuzzleId == 10 );
            args.Add( new TimedAction( ()=>{ jewelDock.PulseJewels(); }, 0f, "tutorial_2" ) );
            args.Add( new TimedAction( puzzleBoxController.PlayLeftJewelsAttract, 0.15f, "timeout_1a" ) );
            args.Add( new TimedAction( puzzleBoxController.PlayRightJewelsAttract, 0.27f, "timeout_1a" ) );
            args.Add( new TimedAction( puzzleBoxController.PlayLeftJewelsAttract, 0.54f, "timeout_1a" ) );
            args.Add( new TimedAction( puzzleBoxController.PlayRightJewelsAttract, 0.82f, "timeout_1a" ) );
            AudioManager.Play( "tutorial_group", 0, args.ToArray() );
        }
        else
        {
            if( puzzleBoxController.HasSlotsWithNoOutlines )
            {
                // When unguided slots remain, puzzle 11 passes firstNoOutlines false along with
                // the attract pulses, and every other puzzle passes true with no pulses.
                if( ProfileManager.ActiveProfile.PuzzleId == 11 )
                {
                    args.Add( "firstNoOutlines" );
                    args.Add( false );
                    args.Add( new TimedAction( puzzleBoxController.PlayLeftJewelsAttract, 0.15f, "timeout_1a" ) );
                    args.Add( new TimedAction( puzzleBoxController.PlayRightJewelsAttract, 0.27f, "timeout_1a" ) );
                    args.Add( new TimedAction( puzzleBoxController.PlayLeftJewelsAttract, 0.54f, "timeout_1a" ) );
                    args.Add( new TimedAction( puzzleBoxController.PlayRightJewelsAttract, 0.82f, "timeout_1a" ) );
                }
                else
                {
                    args.Add( "firstNoOutlines" );
                    args.Add( true );
                }
                AudioManager.Play( "return_first_no_outlines", 0, args.ToArray() );
            }
            else
            {
                // With no unguided slots left, the plain return voice-over plays with only the
                // common arguments.
                AudioManager.Play( "return", 0, args.ToArray() );
            }   
        }

    }

	/// <summary>
	/// Logs an error and leaves the scene unloaded if no definition is returned. Otherwise it fills
	/// the box and then the dock.
	/// </summary>
	private void LoadCurrentPuzzle()
	{
		PuzzleDef puzzle = GetCurrentPuzzle();
		if( puzzle == null )
		{
			Debug.LogError( "PuzzleBoxSceneController: No current puzzle to load!" );
			return;
		}
		puzzleBoxController.LoadPuzzle( puzzle );

		JewelTypeCollection jewelTypes = PuzzleJewelHelper.GetJewelCollection();
		List<JewelType> puzzleJewelTypes = new List<JewelType>();
		for( int i = 0; i < puzzle.puzzleSlots.Length; i++ )
		{
			if( !puzzle.puzzleSlots[i].jewelIsStatic )
				puzzleJewelTypes.Add( jewelTypes.GetJewelType( puzzle.puzzleSlots[i].typeId ) );
		}

		// get puzzle jewels
		JewelType[] jewels = puzzle.GetPuzzleJewels();
		// get collected jewels from profile
		List<JewelType> collectedJewels = ProfileManager.ActiveProfile.GetCollectedJewels();

		// The dock receives the puzzle's non-static jewel types plus the jewels the profile has
		// collected so far.
		jewelDock.CreateJewelDockSlots(jewels, collectedJewels, true);
	}

	private PuzzleDef GetCurrentPuzzle()
	{
		int puzzleID = ProfileManager.ActiveProfile.PuzzleId;
		// A negative id is corrected to 0 in the profile itself.
		if( puzzleID < 0 )
		{
			ProfileManager.ActiveProfile.PuzzleId = 0;
			puzzleID = 0;
            puzzleNumber = "0";
		}
		else if(  puzzleID >= PuzzleJewelHelper.GetPuzzleDefCount() )
        {
            // An id at or past the definition count loads definition 49 without changing the
            // profile's id.
            puzzleID = 49;
            puzzleNumber = "49";
        }

		return PuzzleJewelHelper.LoadPuzzleDef( puzzleID );
	}

	public void OnPuzzleComplete()
	{	
		Debug.Log ("Puzzle Complete!");

		// DISABLE BACK BUTTON
		Utility.FindChildRecursive(ui.transform, "BackButton").GetComponent<ButtonAnimation>().Disable(null);

		// unlock the next prize; an id past the end replays the last puzzle, so it reveals that one
		int prizeIndex = Mathf.Min( ProfileManager.ActiveProfile.PuzzleId, PuzzleJewelHelper.GetPuzzleDefCount() - 1 );
		// This static value is read later by CreatePrizeObject to choose the prize sprite.
		GallerySceneController.revealPrizeIndex = prizeIndex;

		// tell track we unlocked a prize
		TrackingHelper.PrizeUnlocked( ApplicationModel.levelName, prizeIndex );

		// move up the puzzle id
		if( ProfileManager.ActiveProfile.PuzzleId < PuzzleJewelHelper.GetPuzzleDefCount() )
		{
			// The id advances only while below the count, so it can reach the count but never pass
			// it. OnPrizeRevealComplete treats that value as all puzzles done.
			ProfileManager.ActiveProfile.PuzzleId += 1;
		}

		// clear jewels
		ProfileManager.ActiveProfile.ClearCollectedJewelList();

		// Stops timeout prompts from playing during the completion sequence.
		AudioManager.TimeoutEnabled = false;

		// Tutorial runs add the attract pulses before the completion callback. Both paths end in
		// OnJewelsPlacedVoComplete.
		if( ProfileManager.ActiveProfile.IsJewelBoxGameFirstPlay )
		{
			List<object> args = new List<object>();
			args.Add( new TimedAction( puzzleBoxController.PlayLeftJewelsAttract, 0.15f, "timeout_1a" ) );
			args.Add( new TimedAction( puzzleBoxController.PlayRightJewelsAttract, 0.27f, "timeout_1a" ) );
			args.Add( new TimedAction( puzzleBoxController.PlayLeftJewelsAttract, 0.54f, "timeout_1a" ) );
			args.Add( new TimedAction( puzzleBoxController.PlayRightJewelsAttract, 0.82f, "timeout_1a" ) );
			args.Add( new TimedAction( OnJewelsPlacedVoComplete, 1f ) );
			AudioManager.Play( "tutorial_complete_group", 1, args.ToArray() );
		}
		else
		{
			AudioManager.Play( "complete_jewels_placed_group", 1, new TimedAction( OnJewelsPlacedVoComplete, 1f ) );
		}

        // The flag is cleared only after the branch above has used it.
        if( ProfileManager.ActiveProfile.IsJewelBoxGameFirstPlay ) ProfileManager.ActiveProfile.IsJewelBoxGameFirstPlay = false;
	}

	private void OnJewelsPlacedVoComplete()
	{
        
		// After a 1s pause this creates the prize and starts the box-opening voice-over. It then
		// times the effects against the length of the clip on the first "vox" source.
		Utility.PerformAction( this, 1f, ()=>{

			CreatePrizeObject();
			AudioManager.Play( "box_opens_group", 1, new TimedAction(()=>{
				PlayOpenBoxAnimation();
			}, 1f ) );
			float voTime = AudioManager.GetClip( AudioManager.GetChannel( "vox" ).audioSources[0].CurrentAudioClip ).clip.length;
			// Times the sound effect and the animation against the voice-over. For example, with a
			// 5s voice-over and a 2s animation, the sfx fires at 3.7s and the animation starts at
			// 3s, so both end with the voice-over.
			Utility.PerformAction( this, voTime - 1.3f, ()=>{
				AudioManager.Play( "box_opens_sfx" );
			}, string.Empty );
            Utility.PerformAction(this, voTime - puzzleBoxAnimation.clip.length, ()=>
            {
                puzzleBoxAnimation.Play();
            }, string.Empty );
		}, string.Empty );
	}

	private void PlayOpenBoxAnimation()
	{
		// Creates the prize only if OnJewelsPlacedVoComplete has not already done so.
		if( prizeInstRevealController == null )
		{
			CreatePrizeObject();
		}
		prizeSprite.gameObject.SetActive( true );
        revealParticles.Play();
		// The doors swing open in opposite directions, +90 and -90 degrees about z, over 2s with a
		// bounce.
		iTween.RotateAdd( puzzleBoxController.leftDoorPivot, iTween.Hash( "z", 90f, "time", 2f, "easetype", iTween.EaseType.easeOutBounce ) );
		iTween.RotateAdd( puzzleBoxController.rightDoorPivot, iTween.Hash( "z", -90f, "time", 2f, "easetype", iTween.EaseType.easeOutBounce ) );

		Utility.PerformAction( this, 1f, ()=>{
			prizeInstRevealController.PlayRevealAnimation( OnPrizeRevealComplete );	
		}, string.Empty );
	}

	private void CreatePrizeObject()
	{
		prizeSprite.SetSprite(PrizeOrder.GetPrizeSpriteName(GallerySceneController.revealPrizeIndex));
		// Each call adds another PrizeRevealController to the prize object, which is why callers
		// check for an existing one first.
		prizeInstRevealController = prizeSprite.gameObject.AddComponent<PrizeRevealController>();
	}

	private void OnPrizeRevealComplete()
	{
        GallerySceneController.isPlacingRevealedPrize = true;
        transitionParticles.Play();
		// The game-complete voice-over plays only the first time the id reaches the definition
		// count. Later visits go straight to the gallery after 1.25s.
		if( !ProfileManager.ActiveProfile.HasCompletedAllPuzzleBoxes && ProfileManager.ActiveProfile.PuzzleId >= PuzzleJewelHelper.GetPuzzleDefCount() )
		{
			ProfileManager.ActiveProfile.HasCompletedAllPuzzleBoxes = true;
			AudioManager.Play( "game_complete_group", 1, new TimedAction( ()=>{
				SceneManager.LoadSceneWithLocale( "GalleryScene" );
			}, 1f ) );
		}
		else
		{
			Utility.PerformAction( this, 1.25f, ()=>{

				SceneManager.LoadSceneWithLocale( "GalleryScene" );
			}, string.Empty );
		}
	}


	// ############
	// HANDLE BACK
	// ############
	public override void OnBackButtonPressed()
	{
		// Nothing happens while allowBackpress is false.
		if( allowBackpress )
			NativeBridge.DisplayConfirmationDialogue( LocalisationManager.GetText( "quit_title" ),
			                                         LocalisationManager.GetText( "quit_text" ),
			                                         LocalisationManager.GetText( "ok_text" ),
			                                         LocalisationManager.GetText( "cancel_text" ),
			                                         ConfirmationDialogueCallback );
	}

	public void ConfirmationDialogueCallback( bool confirmed )
	{
		if( confirmed )
		{
			// clear jewels
			ProfileManager.ActiveProfile.ClearCollectedJewelList();

			if( ProfileManager.ActiveProfile.HasCompletedAllPuzzleBoxes )
			{
				// Once every box is complete, leaving restores the puzzle id saved in
				// ApplicationModel.previousLevelID.
				ProfileManager.ActiveProfile.PuzzleId = ApplicationModel.previousLevelID;
			}

			SceneManager.LoadSceneWithLocale( "HubScene" );
		}
	}

	
}
