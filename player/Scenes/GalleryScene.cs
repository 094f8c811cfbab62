// GalleryScene: the prize gallery's drifting rows of pillows, the large prize spot with its glow, the home button and the scene's audio.
using UnityEngine;

public static partial class Scenes
{
	public static void GalleryScene()
	{
		MainCamera();
		// A drag that starts on a prize still scrolls the rows, as the prize's own tap threshold expects.
		Add<TouchController>(Obj("TouchController"), "alwaysExecDefaultHandler", true);
		Audio("music", "entry_first_play@vox", "entry_game_complete_group@vox", "entry_group@vox",
			"start_drag_sfx", "release_drag_sfx", "select_prize_sfx", "dismiss_prize_sfx");

		// Three staggered rows of seven pillows, 3 units apart, centred on the screen (slots are laid out rightwards from the menu).
		GameObject menu = Obj("PrizeGalleryMenu", null, -9f, -3f);
		PrizeGalleryMenu gallery = Add<PrizeGalleryMenu>(menu, "rowItemCounts", new[] { 7, 7, 7 }, "spacing", 3f, "rowOffset", 3f, "maxSpeed", 20f,
			"dragForce", 1f, "menuOptionPrefab", Resources.Load<GameObject>("Gallery/PrizeGalleryMenuOption"),
			// Prize order to option: options run row by row from the bottom left.
			"itemIndices", new[] { 10, 8, 12, 3, 17, 1, 5, 15, 19, 9, 11, 2, 4, 16, 18, 7, 13, 0, 6, 14, 20 });

		GameObject large = Obj("LargePrizePosition", null, 0f, 0.5f, -3f);
		large.transform.localScale = new Vector3(2.5f, 2.5f, 1f);
		GameObject glow = Obj("Glow", null, 0f, 0.5f, -2f);
		Add<tk2dSprite>(glow, "spriteName", "ss_gallery_glow", "color", new Color(1f, 1f, 1f, 0f));
		Add<tk2dSpriteUtility>(glow);

		GameObject home = Button("HomeButton", null, -8.4f, 4.4f, 1.5f, 1.5f);
		Add<SpriteRenderer>(home, "sprite", Resources.Load<Sprite>("Gallery/home_button"));
		Add<UINavigateToButton>(home, "navigateToScene", "HubScene", "disableColliders", new Collider[0]);

		Add<GallerySceneController>(Obj("GallerySceneController"), "prizeGalleryMenu", gallery, "largePrizePosition", large.transform,
			"glowSprite", glow.GetComponent<tk2dSprite>());
	}
}
