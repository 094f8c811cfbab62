/*
 * Sets up and runs one play of the flying level, and handles its pause, restart, quit and
 * end-of-level flow. Awake resets the shared static counters, picks the puzzle id, and builds the
 * level through LevelSetupData and LevelGenerator. Start then either runs the tutorial, whose
 * completion calls OnTutorialComplete and so BeginGame, or begins the game at once. Pause and
 * Unpause toggle the pause button, pause menu and screen sleep, and both do nothing while the
 * end-of-level overlay is showing. OnEndOfLevel copies the jewel manager's collected jewels into
 * the profile and clears the first-play flag.
 */
using System;
using GAF.Core;
using UnityEngine;
using System.Collections.Generic;

public class GameSceneController : SceneController 
{
    /*** Public ***/
    public static bool isTutorial
    {
        get
        {
            // True until OnEndOfLevel clears the first-play flag, so only plays before the first
            // finished level run the tutorial.
            return ProfileManager.ActiveProfile.IsFlyingGameFirstPlay;
        }
    }
    
    /// <summary>
    /// These statics are shared by every instance and outlive the scene, so Awake resets them on
    /// each load.
    /// </summary>
    public static bool hasBlockageFired;
    public static int coinCount;
    public static int chestRemainingCount;

    public bool clearJewels;
    public GameSceneJewelManager jewelManager;
    public CoinChestUIController coinChestUiController;
    public GameObject pauseButton;
    public GameObject pauseMenu;
    public EndOfLevelOverlayController endOfLevelOverlay;
    public PlayerController playerController;
    public ParticleSystem prizeRevealParticles;
    public ParticleSystem chestOpenParticles;

    /*** Protected ***/

    protected TutorialManager tutorialManager;

    /*** Private ***/
    
    private LevelGenerator levelGenerator;

    /*** Properties ***/
    public ButtonAnimation PauseButtonAnimation
    {
        get
        {
            return pauseButton.GetComponent<ButtonAnimation>();
        }
    }


    /*** Unity Messages ***/

    public override void Awake()
    {
        base.Awake();
        allowBackpress = true;
        
        // coinCount is zeroed here, while chestRemainingCount is set only at the end of Awake,
        // after level setup.
        hasBlockageFired = false;
        coinCount = 0;
        
        ProfileManager.ActiveProfile.ClearCollectedJewelList();
        tutorialManager = FindObjectOfType<TutorialManager>();
        levelGenerator = GetComponent<LevelGenerator>();
        
        // Once every puzzle box is complete, a currentLevelID of -1 picks a random puzzle. Range's
        // integer maximum is exclusive, so with 5 puzzle definitions the id is 0 to 4. The old id
        // is kept in previousLevelID so OnQuitPressed can restore it. Any other currentLevelID,
        // such as the one stored by an earlier pick, is reused, so a restart keeps the same
        // puzzle.
        if (ProfileManager.ActiveProfile.HasCompletedAllPuzzleBoxes)
        {
            if (ApplicationModel.currentLevelID == -1)
            {
                ApplicationModel.previousLevelID = ProfileManager.ActiveProfile.PuzzleId;
                ProfileManager.ActiveProfile.PuzzleId = UnityEngine.Random.Range(0, PuzzleJewelHelper.GetPuzzleDefCount());
                ApplicationModel.currentLevelID = ProfileManager.ActiveProfile.PuzzleId;
            }
            else
            {
                ProfileManager.ActiveProfile.PuzzleId = ApplicationModel.currentLevelID;
            }
        }

        // The level name must be set before Initialise, and the generator's calls stay in this
        // order: initialise, build the level, then place the camera.
        LevelSetupData.levelName = ApplicationModel.levelName;
        LevelSetupData.instance.Initialise();
        levelGenerator.Initialise();
        levelGenerator.InitialiseLevel();
        levelGenerator.SetupCamera();
        // Taken only after the setup calls above, it starts equal to the level's chest segment
        // count.
        chestRemainingCount = LevelSetupData.instance.chestSegmentCount;
    }

    public override void OnLevelWasLoaded(int level)
    {
        base.OnLevelWasLoaded(level);

        PersistentMenuMusic.StopMusic();
    }

    public override void Start()
    {
        base.Start();
        PlayLevelMusic("outside_music");
        
        // On the tutorial path BeginGame waits for OnTutorialComplete. Otherwise the tutorial is
        // torn down and play starts now.
        if (isTutorial)
        {
            tutorialManager.ResetTutorialValues();
            tutorialManager.StartTutorial();
        }
        else
        {
            tutorialManager.TutorialDestroy();
            BeginGame();
        }
    }

    public override void OnApplicationFocus(bool hasFocus)
    {
        // Regaining focus does not unpause. The player must resume from the pause menu.
        if (!hasFocus) Pause();
        else SetUnityAutorotateSetting();
    }


    /*** Methods ***/

    public void BeginGame()
    {
        playerController.enabled = true;
        // FirstChestCountChange is handed to the audio call inside a TimedAction rather than
        // invoked here.
        AudioManager.Play("level_start_group", 0, new object[] 
        {
            new TimedAction(FirstChestCountChange, 1f, null, 0f)
        });
    }

    private static void FirstChestCountChange()
    {
        var parameters = new List<object>();
        parameters.Add("chestCount");
        // This passes the level's total chest segment count, not chestRemainingCount.
        parameters.Add(LevelSetupData.instance.chestSegmentCount);

        AudioManager.Play("chest_count_group", 0, parameters.ToArray());
    }

    public static void PlayLevelMusic(string clipName)
    {
        var parameters = new List<object>();
        // The level name is lower-cased, so "Forest" is passed as "forest".
        parameters.Add(ApplicationModel.levelName.ToLower());
        parameters.Add(true);

        AudioManager.Play(clipName, 0, parameters.ToArray());
    }

    public void IncrementScore()
    {
        coinChestUiController.IncrementScore();
    }

    public override void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Pause();
        }
    }
    
    public override void Pause()
    {
        // Ignored while the end overlay is visible, so the pause menu never opens over it.
        if(endOfLevelOverlay.gameObject.activeSelf) return;
        
        base.Pause();
        
        pauseButton.SetActive(false);
        
        // The device may sleep while paused. Unpause sets NeverSleep again for play.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        
        if (pauseMenu != null)
        {
            pauseMenu.SetActive(true);
        }
    }
    
    public override void Unpause()
    {
        if(endOfLevelOverlay.gameObject.activeSelf) return;
        
        base.Unpause();
        
        pauseButton.SetActive(true);
        
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
        if (pauseMenu != null)
        {
            pauseMenu.SetActive(false);   
        }
    }

    public void OnPausePressed()
    {
        Pause();
    }

    public void OnResumePressed()
    {
        Unpause();
        AudioManager.Play("common_button_sfx");
    }

    public void OnRestartPressed()
    {
        // Time scale goes back to 1 before the scene reloads. currentLevelID is left as it is, so
        // Awake reloads the same puzzle.
        AudioManager.Stop(null, false);
        Time.timeScale = 1;
        ProfileManager.ActiveProfile.ClearCollectedJewelList();
        SceneManager.LoadLevelWithLoadingScene(SceneManager.CurrentScene, true, "GameScene", "DefaultLoadingScene");
    }

    public void OnQuitPressed()
    {
        AudioManager.Stop(null, false);
        Time.timeScale = 1;
        ProfileManager.ActiveProfile.ClearCollectedJewelList();

        if (ProfileManager.ActiveProfile.HasCompletedAllPuzzleBoxes)
        {
            // Undoes the random puzzle pick made in Awake by restoring the id saved in
            // previousLevelID.
            ProfileManager.ActiveProfile.PuzzleId = ApplicationModel.previousLevelID;
        }
        SceneManager.LoadLevelWithLoadingScene("HubScene", true, null, "DefaultLoadingScene");
    }
    
    public void OnJewelryBoxPressed()
    {
        SceneManager.LoadLevelWithLoadingScene("PuzzleBoxScene", true, null, "DefaultLoadingScene");
    }

    public void OnTutorialSkipPressed()
    {
        tutorialManager.SkipTutorial();
    }

    public void OnTutorialComplete()
    {
        BeginGame();
    }
    
    public void OnEndOfLevel()
    {
        // The end stinger starts 0.1 seconds later, through the same level-music call with the
        // level name.
        Utility.PerformAction(this, 0.1f, () => PlayLevelMusic("end_stinger"), string.Empty);

        // The jewels collected this run are stored in the profile before the overlay is shown.
        ProfileManager.ActiveProfile.CollectJewels(jewelManager.collectedJewels.ToArray());
        endOfLevelOverlay.Show();

        if (ProfileManager.ActiveProfile.IsFlyingGameFirstPlay)
        {
            ProfileManager.ActiveProfile.IsFlyingGameFirstPlay = false;
        }

        TrackingHelper.LevelCompleted(ApplicationModel.levelName, ProfileManager.ActiveProfile.PuzzleId);
    }

    public void LoadPuzzleBoxScene()
    {
        SceneManager.LoadLevelWithLoadingScene("PuzzleBoxScene", true, null, "DefaultLoadingScene");
    }

    public void PlayRevealAtPosition(Vector3 newPosition, int layer = 0)
    {
        if (prizeRevealParticles != null)
        {
            // One particle system is reused. Its layer is reset recursively only when the
            // requested layer differs, and each call moves it and plays it again.
            if (prizeRevealParticles.gameObject.layer != layer)
            {
                Utility.SetLayerRecursive(prizeRevealParticles.gameObject, layer);
            }
            
            prizeRevealParticles.transform.position = newPosition;
            prizeRevealParticles.Play();    
        }
        else
        {
            Debug.LogWarning ("Reveal particles not set.");
        }
    }

    public void PlayChestOpenAtPosition(Vector3 newPosition, int layer = 0)
    {
        if (chestOpenParticles != null)
        {
            if (chestOpenParticles.gameObject.layer != layer)
            {
                Utility.SetLayerRecursive(chestOpenParticles.gameObject, layer);
            }
            
            chestOpenParticles.transform.position = newPosition;
            chestOpenParticles.Play();
        }
        else
        {
            Debug.LogWarning ("Chest open particles not set.");
        }
    }

    public override void OnBackButtonPressed()
    {
        // With the overlay showing, back quits. Otherwise it resumes if paused, or pauses only
        // while the pause button is visible. In any other state it does nothing.
        if (!allowBackpress) return;
        
        if (!endOfLevelOverlay.gameObject.activeSelf)
        {
            if (IsPaused)
            {
                OnResumePressed();
            }
            else if (pauseButton.activeSelf)
            {
                OnPausePressed();
            }
        }
        else
        {
            OnQuitPressed();
        }
    }
}
