/*
 * A level entry in the menu. When a tap ends as a click while touch input is enabled, it locks
 * touch input, plays the select particles and audio, records the level name and its index, and
 * reports the choice. It then loads the level's scene through a loading scene at once, not through
 * the base Utility.PerformAction call.
 */
using UnityEngine;

public class LevelMenuOption : MenuOption 
{
	public string levelName;
	public string focusAudio;

    private ParticleSystem levelSelectParticles;

    public override void Awake()
    {
        base.Awake();

        // Needs a scene object named LevelSelectParticles with a ParticleSystem; it is looked up
        // once here.
        levelSelectParticles = GameObject.Find("LevelSelectParticles").GetComponent<ParticleSystem>();
    }

    public override void OnTouchEnd(TouchData touch)
    {
        if (isClick && touchController.enabled)
        {
            FindObjectOfType<TouchController>().enabled = false;
            levelSelectParticles.Play();
            HubSceneController.focusOnIndex = menuArrayIndex;
            touchController.enabled = false;

            this.GetComponent<Collider>().enabled = false;
            iTween.ScaleTo(gameObject, originalScale, 0.2f);

            AudioManager.Stop("vox", false);
            AudioManager.TimeoutEnabled = false; // Don't want vox to stop in 1 second
            // Random.Range with int bounds excludes the upper one, so the clip is selected_1,
            // selected_2 or selected_3.
            AudioManager.PlayBetweenLoad("selected_" + Random.Range(1, 4)); // Yeah don't actually want to sound the same way every time
            AudioManager.PlayBetweenLoad("level_select_button_sfx");
            AudioManager.TimeoutEnabled = false;

            ApplicationModel.levelName = levelName;
            TrackingHelper.LocationSelected(levelName, ProfileManager.ActiveProfile.PuzzleId);

            CallAction();
        }

        isClick = false;
    }

	protected override void CallAction ()
	{
        LoadLevel(levelName + "Scene");
	}

    private void LoadLevel(string sceneName)
    {
        touchController.enabled = false;
        SceneManager.LoadLevelWithLoadingScene(sceneName, true, "GameScene", "DefaultLoadingScene");
    }
	
	public override void OnFocusOption ()
	{
		AudioManager.Stop("vox", false);
		AudioManager.Play(focusAudio);
	}
}
