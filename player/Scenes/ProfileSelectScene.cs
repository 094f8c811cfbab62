// ProfileSelectScene: the controller with its keyboard, the menu music, the side buttons, four profile slots, the delete dialogue and the privacy overlay.
using UnityEngine;

public static partial class Scenes
{
	public static void ProfileSelectScene()
	{
		MainCamera();
		Touch();
		Audio("entry_group@vox", "delete_prompt@vox", "play_timeout@vox", "keyboard_prompt@vox", "done_prompt@vox",
			"delete_confirm@vox", "yes@vox", "no@vox", "profile_select_button_sfx");
		TitleMusic();

		// The buttons wake before the controller, so its Awake hides Play and Delete after their enable animation starts.
		GameObject ui = Obj("UI");
		GameObject pick = Obj("PickAPlayer", ui, 0f, 4f);
		Add<TextMesh>(pick, "text", "");
		Add<TextMeshHelper>(pick, "stringId", "pick_a_player");
		Add<ButtonAnimation>(pick);
		Add<BoxCollider2D>(pick, "size", new Vector2(6f, 1f));
		// Play sits centred under the slots with Delete to its left. Done and Cancel sit one unit
		// higher at the sides, and Privacy and Credits take the bottom corners at x ±8.
		GameObject play = ProfileButton("PlayButton", ui, 0f, -3f, "OnPlayPressed");
		GameObject delete = ProfileButton("DeleteButton", ui, -4f, -3f, "OnDeletePressed");
		GameObject done = ProfileButton("DoneButton", ui, 4f, -2f, "OnDonePressed");
		GameObject cancel = ProfileButton("CancelButton", ui, -4f, -2f, "OnCancelPressed");
		GameObject privacy = ProfileButton("PrivacyButton", ui, -8f, -4.5f, "OnPrivacyPressed");
		GameObject credits = ProfileButton("CreditsButton", ui, 8f, -4.5f, "OnCreditsPressed");

		// The dialogue and the overlay are root objects that start inactive at z -2, apart from
		// the UI at z 0.
		GameObject dialogue = Inactive(Obj("ConfirmationDialogue", null, 0f, 0f, -2f));
		Add<SpriteRenderer>(dialogue, "sprite", Resources.Load<Sprite>("ProfileSelect/delete_dialogue"));
		// Yes and No report to the dialogue itself. The dialogue lies outside ui and overlay, so
		// the receiver loop below leaves these two as set here.
		ProfileButton("YesButton", dialogue, -2f, -1.5f, "Confirmed").GetComponent<UISendMessageOnClick>().receiver = dialogue;
		ProfileButton("NoButton", dialogue, 2f, -1.5f, "Cancelled").GetComponent<UISendMessageOnClick>().receiver = dialogue;
		GameObject overlay = Inactive(Obj("PrivacyOverlay", null, 0f, 0f, -2f));
		Add<SpriteRenderer>(overlay, "sprite", Resources.Load<Sprite>("ProfileSelect/privacy_overlay"));
		// The overlay's three buttons get no receiver here; the loop below points them at the
		// controller.
		ProfileButton("PrivacyPolicyButton", overlay, -3f, 0f, "LoadPrivacyPolicy");
		ProfileButton("EulaButton", overlay, 3f, 0f, "LoadEula");
		ProfileButton("PrivacyCloseButton", overlay, 7f, 4f, "OnPrivacyClosed");

		// This empty marker at y 1.5, scaled 1.3, goes to the controller as
		// textInputProfileButtonTransform.
		GameObject inputPosition = Obj("TextInputPosition", null, 0f, 1.5f);
		inputPosition.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
		ParticleSystem particles = Particles("SelectedParticles", null, true);

		GameObject controller = Obj("ProfileSelectSceneController");
		foreach (GameObject group in new[] { ui, overlay })
		{
			// The true argument includes inactive children. The overlay is inactive at this point,
			// so without it the overlay's buttons would keep no receiver.
			foreach (UISendMessageOnClick sender in group.GetComponentsInChildren<UISendMessageOnClick>(true))
			{
				sender.receiver = controller;
			}
		}
		Add<KeyboardController>(controller);

		// The slots wake after the controller, which they look up in Awake.
		GameObject slotsRoot = Obj("ProfileSlots", null, 0f, 1f);
		ProfileSelectButton[] slots = new ProfileSelectButton[4];
		for (int i = 0; i < slots.Length; i++)
		{
			// The slots run at x -6.6, -2.2, 2.2 and 6.6, so the four are centred on x 0 with 4.4
			// between centres.
			GameObject slot = Button("ProfileSlot" + i, slotsRoot.transform, -6.6f + 4.4f * i, 0f, 4f, 2.5f);
			Add<ButtonOnClickButtonEffect>(slot);
			Add<ButtonAnimation>(slot);
			TextMesh[] letters = new TextMesh[6];
			GameObject name = Obj("Name", slot);
			for (int c = 0; c < letters.Length; c++)
			{
				// Letter c sits at x = -1.25 + 0.5c, spanning -1.25 to 1.25. Its z of -0.1 puts it
				// on the opposite side of the slot from the background at z 0.1.
				letters[c] = Add<TextMesh>(Obj("Slot" + i + "Letter" + c, name, -1.25f + 0.5f * c, 0f, -0.1f));
			}
			Add<TextMeshController>(name, "characters", letters);
			GameObject underline = Obj("EditUnderline", slot, 0f, -0.8f);
			tk2dSprite background = Add<tk2dSprite>(Obj("Slot" + i + "Background", slot, 0f, 0f, 0.1f));
			// profileSlotId is the loop index, so slot i is always slots[i].
			slots[i] = Add<ProfileSelectButton>(slot, "profileSlotId", i, "editUnderline", underline, "backgroundSprite", background);
		}

		// The ConfirmationDialogue component is added here, on the still inactive dialogue, and
		// passed straight to the controller.
		Add<ProfileSelectSceneController>(controller, "playButton", play, "deleteButton", delete, "doneButton", done, "cancelButton", cancel,
			"privacyButton", privacy, "creditsButton", credits, "pickAPlayer", pick, "privacyOverlay", overlay, "profileSelectButtons", slots,
			"confirmationDialogue", dialogue.AddComponent<ConfirmationDialogue>(), "textInputProfileButtonTransform", inputPosition.transform,
			"selectedParticles", particles);
	}

	/// <summary>
	/// A button with a placeholder sprite that sends its message to a receiver (the controller unless set).
	/// </summary>
	static GameObject ProfileButton(string name, GameObject parent, float x, float y, string message)
	{
		GameObject button = Button(name, parent.transform, x, y, 2.5f, 1.5f);
		// The sprite path is ProfileSelect/ plus the button's own name, so every name used needs a
		// sprite of that name under Resources.
		Add<SpriteRenderer>(button, "sprite", Resources.Load<Sprite>("ProfileSelect/" + name));
		Add<ButtonAnimation>(button);
		// receiver is left unset here; callers set it afterwards or rely on the controller loop.
		Add<UISendMessageOnClick>(button, "message", message);
		return button;
	}
}
