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
		SpriteRenderer logohShadow = GetComponent<SpriteRenderer>();

		if(logohShadow)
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
					logohShadow.sprite = newSprite;
				}	
			}
		}
	}
}
