// CreditsScene: the credits root that scrolls up, its lines of text, and the last credit that ends the scroll.
using UnityEngine;

public static partial class Scenes
{
	public static void CreditsScene()
	{
		MainCamera();
		Touch();
		GameObject controller = Obj("CreditsSceneController");
		GameObject credits = Obj("Credits", controller);
		string[] lines = { "Credits", "Game Design", "Programming", "Art and Animation", "Music and Sound", "Thank you for playing!" };
		GameObject line = null;
		for (int i = 0; i < lines.Length; i++)
		{
			line = Obj("Credit" + i, credits, 0f, 3f - i * 3f);
			Add<TextMesh>(line, "text", lines[i], "fontSize", i == 0 ? 48 : 32);
		}
		Add<CreditsSceneController>(controller, "creditsTransform", credits.transform, "lastCredit", line.transform);
	}
}
