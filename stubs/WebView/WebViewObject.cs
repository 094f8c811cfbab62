// Stand-in for the web view plug-in (WebViewObject): keeps margins and visibility; a file:// page is read and its title and size printed
// (file:///android_asset/ is the app's assets, StreamingAssets, as on the device).
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public int marginLeft, marginTop, marginRight, marginBottom;
	public bool visible;
	public string url;

	public void SetMargins(int left, int top, int right, int bottom)
	{
		marginLeft = left;
		marginTop = top;
		marginRight = right;
		marginBottom = bottom;
		Engine.Log("webview: margins " + left + "," + top + "," + right + "," + bottom);
	}

	public void SetVisibility(bool show)
	{
		visible = show;
		Engine.Log("webview: " + (show ? "shown" : "hidden"));
	}

	/// <summary>Reads a file:// page (an empty host only; file://host/... is not on this machine).</summary>
	public void LoadURL(string address)
	{
		url = address;
		string path = address.StartsWith("file://") ? WebUtility.UrlDecode(address.Substring(7).Replace("+", "%2B")) : null;
		path = path != null && path.StartsWith("/android_asset/") ? Application.streamingAssetsPath + path.Substring(14) : path;
		if (path == null || !path.StartsWith("/"))
		{
			Engine.Log("webview: error loading " + address + ": not a local file address");
			return;
		}
		if (!File.Exists(path))
		{
			Engine.Log("webview: error loading " + address + ": file not found");
			return;
		}
		string page = File.ReadAllText(path);
		Match title = Regex.Match(page, "<title[^>]*>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		string text = title.Success ? WebUtility.HtmlDecode(title.Groups[1].Value).Trim() : "(untitled)";
		Engine.Log("webview: loaded " + address + " \"" + text + "\" " + new FileInfo(path).Length + " bytes");
	}
}
