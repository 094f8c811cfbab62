// TitleScene: no controller class of its own; a SceneController (Back off, as its base has it), the logo, the menu music and the two navigate buttons.
using UnityEngine;

public static partial class Scenes
{
	public static void TitleScene()
	{
		MainCamera();
		Touch();
		Audio();
		TitleMusic();
		GameObject controller = Obj("TitleSceneController");
		Add<SceneController>(controller);
		GameObject logo = Obj("Logo", controller.transform, 0f, 2f);
		Add<SpriteRenderer>(logo, "sprite", Resources.Load<Sprite>("Logos/logo_en"));
		Add<LogoLocaliser>(logo, "texturePrefix", "Logos/logo_");
		TitleNavigateButton("PlayButton", controller, 0f, -2f, 3f, "ProfileSelectScene");
		TitleNavigateButton("LanguageButton", controller, 7f, -4f, 1.5f, "LanguageSelectScene");
	}

	/// <summary>
	/// The menu music, kept across loads until the hub fades it out; a second one with the same clip removes itself.
	/// </summary>
	static void TitleMusic()
	{
		Add<PersistentMenuMusic>(Obj("MenuMusic"), "audioClip", Resources.Load<AudioClip>("Audio/menu_music"));
	}

	static void TitleNavigateButton(string name, GameObject parent, float x, float y, float width, string scene)
	{
		GameObject button = Button(name, parent.transform, x, y, width, 1.5f);
		Add<SpriteRenderer>(button, "sprite", Resources.Load<Sprite>("Title/" + name));
		Add<ButtonAnimation>(button);
		Add<UINavigateToButton>(button, "navigateToScene", scene, "disableColliders", new Collider[0]);
	}
}
