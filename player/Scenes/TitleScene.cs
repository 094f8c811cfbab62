// TitleScene: no controller class of its own; a SceneController, the logo and the two navigate buttons.
using UnityEngine;

public static partial class Scenes
{
	public static void TitleScene()
	{
		MainCamera();
		Touch();
		GameObject controller = Obj("TitleSceneController");
		Add<SceneController>(controller);
		Add<LogoLocaliser>(Obj("Logo", controller.transform, 0f, 2f), "texturePrefix", "Logos/logo_");
		Add<SpriteRenderer>(controller.transform.Find("Logo").gameObject, "sprite", Resources.Load<Sprite>("Logos/logo_en"));
		GameObject play = Button("PlayButton", controller.transform, 0f, -2f, 3f, 1.5f);
		Add<ButtonAnimation>(play);
		Add<UINavigateToButton>(play, "navigateToScene", "ProfileSelectScene", "disableColliders", new Collider[0]);
		GameObject language = Button("LanguageButton", controller.transform, 7f, -4f, 1.5f, 1.5f);
		Add<ButtonAnimation>(language);
		Add<UINavigateToButton>(language, "navigateToScene", "LanguageSelectScene", "disableColliders", new Collider[0]);
		Audio("music");
	}
}
