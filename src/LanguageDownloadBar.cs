/*
 * Loading progress bar for language downloads, adding no behaviour beyond its base.
 */
using UnityEngine;

public class LanguageDownloadBar : LoadingProgressBar
{	
	public override void Awake()
	{
		base.Awake();
	}
}
