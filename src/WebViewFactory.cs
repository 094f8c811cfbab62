using UnityEngine;

/// <summary>
/// Makes the web view the privacy scene shows its page in, on a new object of its own.
/// </summary>
public class WebViewFactory : MonoBehaviour
{
	public WebViewObject CreateWebViewObject()
	{
		return new GameObject("WebViewObject").AddComponent<WebViewObject>();
	}
}
