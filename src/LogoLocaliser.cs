/*
 * Swaps the SpriteRenderer's sprite, on Awake or when UpdateTex is called, for a Resources sprite
 * named texturePrefix plus the locale code. English keeps the existing sprite, "es-MX" reuses the
 * "es" sprite, and a missing sprite leaves it unchanged.
 */
using UnityEngine;

public class LogoLocaliser : MonoBehaviour 
{

	public string texturePrefix;

	void Awake()
	{
		UpdateTex();
	}


	public void UpdateTex()
	{
		SpriteRenderer logoRenderer = GetComponent<SpriteRenderer>();

		if(logoRenderer)
		{
			string locale = LocalisationManager.CurrentLocale;
			if(locale.Equals("es-MX"))
			{
				locale = "es";
			}

			if(!locale.Equals("en"))
			{
				Debug.Log(texturePrefix + locale);
				Sprite newSprite = Resources.Load<Sprite>(texturePrefix + locale);
				
				if(newSprite != null)
				{
					logoRenderer.sprite = newSprite;
				}	
			}
		}
	}
}
