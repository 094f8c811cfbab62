using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Fetches the newest copy of one privacy or licence page from pageUrl into
/// persistentDataPath/pageName, then tells PrivacySceneController.OnPageUpdated whether that
/// worked. With no pageUrl, or a failed or empty download, it reports false and the scene uses the
/// bundled copy instead.
/// </summary>
public class PageUpdater : MonoBehaviour
{
	public string pageName;
	public string pageUrl;

	public void UpdatePage()
	{
		StartCoroutine(DownloadPage());
	}

	private IEnumerator DownloadPage()
	{
		bool success = false;

		if (!string.IsNullOrEmpty(pageUrl))
		{
			WWW www = new WWW(pageUrl);
			yield return www;

			if (string.IsNullOrEmpty(www.error) && www.bytes != null && www.bytes.Length > 0)
			{
				try
				{
					File.WriteAllBytes(Application.persistentDataPath + "/" + pageName, www.bytes);
					success = true;
				}
				catch (System.Exception)
				{
				}
			}
		}

		FindObjectOfType<PrivacySceneController>().OnPageUpdated(success);
	}
}
