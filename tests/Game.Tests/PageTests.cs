/*
 * Tests the privacy and licence pages, credits, loading screens and loading test scenes by
 * starting scenes in the host, running input and waits, and checking scenes, GameObjects, dataPath
 * files and log lines. Serve records each requested page name and answers a small HTML page titled
 * with that name plus " updated". Tests compare that title with the webview log to tell a fresh
 * download from a bundled copy. Dispose clears LC_ALL because one test sets it to Italian.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// J8 privacy and licence pages, J9 credits, J10 loading screens, J22 loading test scenes and the
/// developer aids on LoadingTestScene1. The pages' host is served from loopback (GAME_WWW_HOSTS).
/// </summary>
public class PageTests : JobTest
{
	/// <summary>
	/// Page names in request order, with the "/games/pages/" prefix already removed. The lock in
	/// Serve guards this list between the server callback and the test's reads.
	/// </summary>
	readonly List<string> requests = new List<string>();

	public override void Dispose()
	{
		Environment.SetEnvironmentVariable("LC_ALL", null);
		base.Dispose();
	}

	/// <summary>
	/// The pages' host on a loopback port: each named page is served with that title, anything else is 404.
	/// With no pages the port is closed, so every update fails.
	/// </summary>
	void Serve(params string[] pages)
	{
		// Returning without registering a handler leaves the port closed, so a request fails to
		// connect instead of getting a 404.
		if (pages.Length == 0)
		{
			return;
		}
		Serve(path =>
		{
			// For example, "/games/pages/pp.htm" becomes "pp.htm", which is both the lookup key
			// and the stem of the served title.
			string name = path.Replace("/games/pages/", "");
			lock (requests) { requests.Add(name); }
			return pages.Contains(name) ? Encoding.UTF8.GetBytes("<html><head><title>" + name + " updated</title></head><body>new</body></html>") : null;
		});
	}

	/// <summary>
	/// From the title to the profile screen, then a button of its privacy overlay.
	/// </summary>
	static void OpenFromProfileScreen(string overlayButton)
	{
		Host.Start("TitleScene");
		// PrivacyButton opens the overlay on the profile screen; the named button on that overlay
		// then opens the page.
		Run("wait 1", "tap PlayButton", "wait 2", "tap PrivacyButton", "wait 1", "tap " + overlayButton, "wait 3");
	}

	string Title
	{
		// Reads the heading TextMesh of the page scene; this throws when no Title object is
		// active.
		get { return GameObject.Find("Title").GetComponent<TextMesh>().text; }
	}

	[Fact]
	public void J8_PrivacyPolicyAndLicenceAreUpdatedShownAndLeft()
	{
		Serve("pp.htm", "eula.htm");
		OpenFromProfileScreen("PrivacyPolicyButton");
		Assert.Equal("Privacy Policy", Title);
		Assert.Contains("webview: margins 110,180,110,60", log);
		// The downloaded page is written into dataPath and loaded as a file URL, and the logged
		// title shows it is the server's version.
		Assert.Contains(log, l => l.StartsWith("webview: loaded file://" + dataPath + "/pp.htm \"pp.htm updated\""));
		Assert.True(UnityEngine.Object.FindObjectOfType<WebViewObject>().visible);
		Run("tap CloseButton", "wait 1");
		Assert.Equal("ProfileSelectScene", Scene);

		Run("tap PrivacyButton", "wait 1", "tap EulaButton", "wait 3");
		Assert.Equal("End User Licence Agreement", Title);
		// Each page was fetched exactly once, in the order it was opened.
		Assert.Equal(new[] { "pp.htm", "eula.htm" }, requests);
		Assert.Contains(log, l => l.StartsWith("webview: loaded file://" + dataPath + "/eula.htm \"eula.htm updated\""));
		Run("key Escape", "wait 1");
		Assert.Equal("ProfileSelectScene", Scene);
		Assert.DoesNotContain(log, l => l.StartsWith("[exception]"));
	}

	[Fact]
	public void ALocalesPageComesFromTheServerOrElseFromItsBundledCopy()
	{
		// The Italian device locale makes the page name it_PP.html.
		Environment.SetEnvironmentVariable("LC_ALL", "it_IT.UTF-8");
		Serve("it_PP.html");
		Host.Start("PrivacyScene");
		Run("wait 3");
		Assert.Equal(new[] { "it_PP.html" }, requests);
		Assert.Contains(log, l => l.StartsWith("webview: loaded file://" + dataPath + "/it_PP.html \"it_PP.html updated\""));

		// With the server gone, the dataPath copy becomes the bundled one from streaming assets,
		// which is recognised by its own Italian title.
		StopServer();
		Host.Start("PrivacyScene");
		Run("wait 3");
		string bundled = Path.Combine(Application.streamingAssetsPath, "it_PP.html");
		Assert.Equal(File.ReadAllText(bundled), File.ReadAllText(Path.Combine(dataPath, "it_PP.html")));
		Assert.Contains(log, l => l.StartsWith("webview: loaded file://" + dataPath + "/it_PP.html \"Informativa sulla privacy\""));
	}

	[Fact]
	public void J9_CreditsScrollToTheLastCreditThenReturn()
	{
		Host.Start("TitleScene");
		Run("wait 1", "tap PlayButton", "wait 2", "tap CreditsButton");
		Assert.Equal("CreditsScene", Scene);
		Transform credits = GameObject.Find("Credits").transform;
		Transform last = GameObject.Find("Credit5").transform;
		// At 1.9 seconds the credits have not moved. By 4.9 seconds the last credit is just at or
		// below zero, and two seconds later the scene returns to profile select.
		Run("wait 1.9");
		Assert.Equal(0f, credits.position.y);
		Run("wait 3");
		Assert.InRange(last.position.y, -0.1f, 0f);
		Assert.Equal("CreditsScene", Scene);
		Run("wait 2");
		Assert.Equal("ProfileSelectScene", Scene);
		Assert.DoesNotContain(log, l => l.StartsWith("[exception]"));
	}

	[Fact]
	public void BackDuringTheCreditsLeavesOnlyOnce()
	{
		Host.Start("CreditsScene");
		Run("wait 2.5");
		// A positive height shows the scroll has begun before Back is pressed.
		Assert.True(GameObject.Find("Credits").transform.position.y > 0f);
		Run("key Escape");
		Assert.Equal("ProfileSelectScene", Scene);
		// Six seconds covers the end of the scroll as well, so a single load shows that Back and
		// the scroll's end did not both navigate.
		Run("wait 6");
		Assert.Single(log, "scene loaded: ProfileSelectScene");
	}

	[Fact]
	public void J10_LoadingSceneAnimatesLoadsTheLocaleThenTheTarget()
	{
		// The saved locale makes navigation from the test scene pass through the loading scene and
		// load an Italian scene prefab.
		PlayerPrefs.SetString("systemLang", "en");
		PlayerPrefs.SetString("overrideLocale", "it");
		PlayerPrefs.SetString("locale", "it");
		PlayerPrefs.Save();
		Host.Start("LoadingTestScene1");
		Run("tap NavigateButton");
		Assert.Equal("DefaultLoadingScene", Scene);
		Renderer text = GameObject.Find("LoadingText").GetComponent<Renderer>();
		List<string> shown = new List<string>();
		int frames = 0;
		// Steps one frame at a time, at most 60, and records each change of the single sprite; the
		// loading text must stay hidden the whole time.
		for (; Scene == "DefaultLoadingScene" && frames < 60; frames++)
		{
			Host.Frames(1);
			if (Scene == "DefaultLoadingScene")
			{
				Assert.False(text.enabled);
				string frame = UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Single().name;
				if (shown.LastOrDefault() != frame)
				{
					shown.Add(frame);
				}
			}
		}
		// The animation shows frames 0, 1 and 2, then wraps back to 0.
		Assert.Equal(new[] { "LoadingFrame0", "LoadingFrame1", "LoadingFrame2", "LoadingFrame0" }, shown.Take(4));
		// The load must take 0.2 to 0.4 seconds; for example, 0.02 seconds a frame allows 10 to 20
		// frames.
		Assert.InRange(frames * Host.FrameSeconds, 0.2f, 0.4f);
		Assert.Equal("LoadingTestScene2", Scene);
		Assert.Contains("[log] Loading localised scene prefab LoadingTestScene2 for locale it", log);
		Assert.Equal("LoadingTestScene2", SceneManager.CurrentScene);
		Run("wait 0.5", "tap NavigateButton", "wait 1");
		Assert.Equal("LoadingTestScene1", Scene);
		// PreviousScene and CurrentScene shift along with each navigation.
		Assert.Equal("LoadingTestScene2", SceneManager.PreviousScene);
		Assert.Equal("LoadingTestScene1", SceneManager.CurrentScene);
		Assert.DoesNotContain(log, l => l.StartsWith("[exception]"));
	}

	[Fact]
	public void LoadingTextShowsItsDotsAfterTwoSeconds()
	{
		// Started on its own, the loading scene has nothing to load, so it stays as a long load would.
		Host.Start("DefaultLoadingScene");
		GameObject text = GameObject.Find("LoadingText");
		// The text is hidden until two seconds pass, then cycles its dots every 0.3 seconds: two,
		// three, then one.
		Run("wait 1.9");
		Assert.False(text.GetComponent<Renderer>().enabled);
		Run("wait 0.2");
		Assert.True(text.GetComponent<Renderer>().enabled);
		Assert.Equal("Loading..", text.GetComponent<TextMesh>().text);
		Run("wait 0.3");
		Assert.Equal("Loading...", text.GetComponent<TextMesh>().text);
		Run("wait 0.3");
		Assert.Equal("Loading.", text.GetComponent<TextMesh>().text);
	}

	[Fact]
	public void J22_NavigateFlipsBetweenTheTestScenes()
	{
		Host.Start("LoadingTestScene1");
		Run("tap NavigateButton", "wait 0.5");
		Assert.Equal("LoadingTestScene2", Scene);
		Run("tap NavigateButton", "wait 0.5");
		Assert.Equal("LoadingTestScene1", Scene);
		// With no saved locale, moving between the test scenes skips the loading scene.
		Assert.DoesNotContain("scene loaded: DefaultLoadingScene", log);
	}

	[Fact]
	public void J23_DeveloperAidsRunOnTheTestScene()
	{
		Host.Start("LoadingTestScene1");
		Run("wait 1");
		GUIText fps = GameObject.Find("FramerateTracker").GetComponent<GUIText>();
		// Under the host's frame stepping the tracker reads exactly 60 and shows green.
		Assert.Equal("60.00 FPS", fps.text);
		Assert.Equal(Color.green, fps.material.color);

		GameObject transition = GameObject.Find("Transition");
		Material material = transition.GetComponent<MeshRenderer>().material;
		// Space starts a transition: a four-vertex quad at the camera position whose _Transition
		// is near halfway after 0.45 seconds and reaches 1 a second later.
		Run("key Space", "wait 0.45");
		Assert.Equal(4, transition.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
		Assert.Equal(Camera.main.transform.position, transition.transform.position);
		Assert.Equal("Intermediate", material.mainTexture.name);
		Assert.InRange(material.GetFloat("_Transition"), 0.45f, 0.55f);
		Run("wait 1");
		Assert.Equal(1f, material.GetFloat("_Transition"));

		// Drags by -300, -200 in screen units; touch begin is logged for finger 0, and the object
		// must end within 0.001 of (3, 1, 0).
		Run("drag Draggable -300 -200");
		Assert.Contains("[log] Draggable: OnTouchBegin with fingerId0", log);
		Assert.True(Vector3.Distance(new Vector3(3f, 1f, 0f), GameObject.Find("Draggable").transform.position) < 0.001f);
		Mesh quads = GameObject.Find("TwoQuads").GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal("TwoSubMeshes", quads.name);
		Assert.Equal(2, quads.subMeshCount);
		Assert.DoesNotContain(log, l => l.StartsWith("[exception]"));
	}
}
