/*
 * Fetches the localised text for stringId and replaces each "[i]" with the localised text of
 * replaceKeys[i], e.g. "Win [0]" with replaceKeys {"prize"}. It then hands the result to
 * TextMeshHelper for wrapping.
 */
using UnityEngine;

public class ReplaceTextMesh : TextMeshHelper 
{

	public string[] replaceKeys;

	
	private string ReplaceKeys(string inputText)
	{
		for (int i = 0; i < replaceKeys.Length; i++)
		{
			inputText = inputText.Replace("[" + i + "]", LocalisationManager.GetText(replaceKeys[i]));
		}

		return inputText;
	}


	public void RefreshText()
	{
		if(!textMesh)
		{
			textMesh = GetComponent<TextMesh>();
		}

		string newText = ReplaceKeys(LocalisationManager.GetText(stringId));

		SetText(newText);
	}


	public override void InitText(string language = "")
	{
		RefreshText();
		SetText(textMesh.text);
	}
}
