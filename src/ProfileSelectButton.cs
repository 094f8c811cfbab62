/*
 * Drives one profile slot button on the selection screen and shows the stored name for its slot.
 * On a tap it either makes that profile active and selects it, or starts new-profile entry through
 * the scene controller. The touch callbacks switch other colliders off while a touch is in
 * progress and back on when the touch ends without an action. Start caches the name text mesh
 * before calling Initialise, which writes to it.
 */
using UnityEngine;

public class ProfileSelectButton : UIBaseButton
{
    private const string selectedSprite = "ss_ui_profileSelect_selectedbtnbg";
    private const string unselectedSprite = "ss_ui_profileSelect_unselectedbtnbg";

    public int profileSlotId;
    public GameObject editUnderline; 
    public tk2dSprite backgroundSprite;

    protected ProfileSelectSceneController sceneController;
    protected TextMeshController nameTextMesh;
    protected Collider2D touchCollider;
    protected UserProfile profile;
    protected bool isProfile = false;
    protected bool isEditing = false;

    public bool IsProfile
    {
        get { return isProfile; }
    }

    public int NameTextMeshLength
    {
        get { return nameTextMesh.Length; }
    }

    public override void Awake()
    {
        base.Awake();
        sceneController = GameObject.FindObjectOfType<ProfileSelectSceneController>();
    }

    protected void Start()
    {
        editUnderline.SetActive(true);
        backgroundSprite.SetSprite(unselectedSprite);
        touchCollider = GetComponent<Collider2D>();
        nameTextMesh = GetComponentInChildren<TextMeshController>();
        Initialise();
    }

    public void Initialise()
    {
        // Only this method sets isProfile to true; ClearProfile is what sets it back to false.
        if(ProfileManager.ProfileExists(profileSlotId))
        {
            profile = ProfileManager.GetUserProfile(profileSlotId);
            nameTextMesh.Text = profile.Name;
            isProfile = true;
        }
    }

    public override void ExecuteButtonAction()
    {
        if(isProfile)
        {
            // The active profile is set before the controller is told, so later screens see this
            // slot's profile.
            ProfileManager.ActiveProfile = profile;
            sceneController.OnProfileSelected(profileSlotId);
        }
        else
        {
            sceneController.OnNewProfileSelected(profileSlotId);
        }

        AudioManager.Play("profile_select_button_sfx");
        ButtonActionComplete();
    }

    public override void OnTouchBegin(TouchData touch)
    {
        base.OnTouchBegin(touch);
        // Passing its own slot leaves this button's collider as it is, while every other slot and
        // the play, delete, privacy and credits buttons stop taking touches.
        sceneController.DisableProfileColliders(profileSlotId);
    }

    public override void OnTouchEnd(TouchData touch)
    {
        // Turned off before the base handler runs the action, so a second tap can't fire it again.
        // EnableProfileColliders turns it back on, unless this slot is the selected stored
        // profile.
        touchCollider.enabled = false;
        base.OnTouchEnd(touch);
    }

    public override void OnTouchCancelled(TouchData touch)
    {
        base.OnTouchCancelled(touch);
        sceneController.EnableProfileColliders();
    }

    public override void OnTouchMoveOutside(TouchData touch) 
    {
        base.OnTouchMoveOutside(touch);
        // Only an empty slot restores the other colliders here.
        if(!isProfile)
        {
            sceneController.EnableProfileColliders();
        }
    }

    public void ClearProfile()
    {
        nameTextMesh.Clear();
        isProfile = false;
    }

    public void SetSelectedState(bool isSelected)
    {
        backgroundSprite.SetSprite(isSelected ? selectedSprite : unselectedSprite);

        // Deselecting does not re-enable the collider; EnableProfileColliders does that.
        if (isSelected)
        {
            touchCollider.enabled = false;
        }
    }

    public void OnTextChanged(string newText)
    {
        nameTextMesh.Text = newText;
    }
}
