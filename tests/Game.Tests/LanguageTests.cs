/*
 * Drives language choice and locale loading through the test host. Each test starts a scene, feeds
 * scripted taps, keys and waits through Run, then checks the active scene, the LocalisationManager
 * state, the files under dataPath and the log lines. Serve hands the shared server a function that
 * maps a request path to bytes, where null means the file is absent. Tests that never call Serve
 * leave the download host with nothing listening, so a download fails. The constructor pins LC_ALL
 * to US English so the system language reads as English, and Dispose puts back the value held
 * before.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// J3 (choosing a language in LanguageSelectScene: bundled, downloaded, failed, cancelled) and J10's locale part,
/// with the game's download host sent to a local server that each test starts and stops itself.
/// </summary>
public class LanguageTests : JobTest
{
	/// <summary>
	/// A field initializer runs before the constructor body, so this holds the process's own value
	/// (null when unset) and not the English one set below.
	/// </summary>
	readonly string language = Environment.GetEnvironmentVariable("LC_ALL");
	public LanguageTests()
	{
		Environment.SetEnvironmentVariable("LC_ALL", "en_US.UTF-8");
	}

	public override void Dispose()
	{
		Environment.SetEnvironmentVariable("LC_ALL", language);
		base.Dispose();
	}

	/// <summary>
	/// The download server's stand-in serves a folder's files.
	/// </summary>
	void Serve(string folder)
	{
		Serve(path =>
		{
			// The leading slash is trimmed because Path.Combine returns a rooted second argument
			// on its own and drops folder. For example, "/games/localisation/de.zip" becomes
			// folder/games/localisation/de.zip.
			string file = Path.Combine(folder, path.TrimStart('/'));
			// Returning null for a missing file is how the server callback answers that there is
			// nothing at the path.
			return File.Exists(file) ? File.ReadAllBytes(file) : null;
		});
	}

	/// <summary>
	/// Prepared download files laid out by request path, so games/localisation/de.zip here answers
	/// that request.
	/// </summary>
	static string Served
	{
		get { return Path.Combine(Application.dataPath, "DownloadServer"); }
	}

	static LanguageSelectSceneController Controller
	{
		// Looked up on each read because scenes are reloaded between steps; it is null when no
		// language list is loaded.
		get { return UnityEngine.Object.FindObjectOfType<LanguageSelectSceneController>(); }
	}

	void Choose(string code)
	{
		Host.Start("LanguageSelectScene");
		// The three-second wait leaves time for a download, unpacking and the move to the title.
		Run("wait 1", "tap Language_" + code, "wait 3");
	}

	[Fact]
	public void J3_BundledLanguageLoadsFromStreamingAssetsAndTheTitleReadsIt()
	{
		// Italian is bundled, so the choice succeeds with no server, and no "Download from" line
		// may appear.
		Choose("it");
		Assert.Equal("TitleScene", Scene);
		Assert.Equal("it", LocalisationManager.OverrideLocale);
		Assert.Equal("it", LocalisationManager.CurrentLocale);
		Assert.Equal("Annulla", LocalisationManager.GetText("cancel_text"));
		Assert.Equal("profileselectscene-it", LocalisationManager.sceneLocaleObj.name);
		Assert.DoesNotContain(log, l => l.Contains("Download from"));
		// Takes the screen dump line for the Logo object and keeps the text after its first ") ",
		// which must name the Italian logo sprite.
		Assert.Equal("sprite logo_it", Host.Screen().Split('\n').First(l => l.StartsWith("Logo ")).Split(") ")[1]);
	}

	[Fact]
	public void J3_DownloadedLanguageIsUnpackedIntoTheCacheAndLaterLoadsFindItThere()
	{
		Serve(Served);
		Choose("pt-BR");
		Assert.Contains("[log] Locale download started", log);
		Assert.Equal("TitleScene", Scene);
		Assert.Equal("pt-BR", LocalisationManager.OverrideLocale);
		// The archive is unpacked into dataPath/Bundles and the downloaded zip is removed
		// afterwards.
		Assert.True(File.Exists(Path.Combine(dataPath, "Bundles", "profileselectscene.pt-br")));
		Assert.False(File.Exists(Path.Combine(dataPath, "pt-BR.zip")));

		// With the server stopped, the second scene can only get the Portuguese bundle from the
		// cache; the single "Download from" line below proves it was fetched once.
		StopServer();
		Run("tap PlayButton", "wait 3");
		Assert.Equal("ProfileSelectScene", Scene);
		Assert.Contains("sound: entry_group_pt-br", log);
		Assert.Equal("Escolha um jogador", GameObject.Find("PickAPlayer").GetComponent<TextMesh>().text);
		Assert.Single(log, l => l.Contains("Download from"));
	}

	[Fact]
	public void J3_FailedDownloadShowsTheErrorAndKeepsTheLanguage()
	{
		// No Serve call, so nothing answers the request and the download fails.
		Choose("de");
		Assert.Equal("LanguageSelectScene", Scene);
		Assert.NotNull(GameObject.Find("ErrorImage"));
		Assert.Null(GameObject.Find("ProgressBar"));
		Assert.Equal("No connection. Please check your internet connection and try again.", GameObject.Find("DownloadText").GetComponent<TextMesh>().text);
		// The failure leaves switchToLanguage at English, no override locale and no file in the
		// bundle cache.
		Assert.Equal("en", Controller.switchToLanguage);
		Assert.Null(LocalisationManager.OverrideLocale);
		Assert.False(Directory.EnumerateFiles(LocalisationManager.BundleCachePath).Any());
	}

	[Fact]
	public void ADownloadOnAMobileNetworkFailsEvenWithTheServerUp()
	{
		Serve(Served);
		// The server is up, so only the mobile network setting can make this download fail.
		Environment.SetEnvironmentVariable("GAME_DEVICE_NETWORK", "mobile");
		Choose("de");
		Assert.Contains("[log] Download Failed Callback", log);
		Assert.NotNull(GameObject.Find("ErrorImage"));
		Assert.Null(LocalisationManager.OverrideLocale);
	}

	[Fact]
	public void J3_BackOnTheDownloadShowsTheListAgainAndBackOnTheListGoesToTheTitle()
	{
		Serve(Served);
		Host.Start("LanguageSelectScene");
		// Escape comes 1.2 seconds after the tap, while the download is still running, and the
		// 2.5-second wait lets the list come back.
		Run("wait 1", "tap Language_de", "wait 1.2", "key Escape", "wait 2.5");
		Assert.Contains("[log] Download Cancelled", log);
		Assert.False(Directory.EnumerateFiles(LocalisationManager.BundleCachePath).Any());
		Assert.Null(GameObject.Find("DownloadModal"));
		// The list is back at its resting position and active, and every collider switched off for
		// the download takes taps again.
		Assert.Equal(Vector3.forward, Controller.languageModal.transform.localPosition);
		Assert.True(Controller.languageModal.isActive);
		Assert.All(Controller.disableColliders, c => Assert.True(c.enabled));
		Assert.Equal("en", Controller.switchToLanguage);

		// A second Escape, now on the list, leaves for the title without setting a language.
		Run("key Escape", "wait 1");
		Assert.Equal("TitleScene", Scene);
		Assert.Null(LocalisationManager.OverrideLocale);
	}

	[Fact]
	public void J10_OverrideLocaleLoadsTheSceneBundleInTheLoadingSceneAndTheSceneAppliesIt()
	{
		// Set before the start so the game reads it as the saved language choice.
		PlayerPrefs.SetString("overrideLocale", "it");
		Host.Start("TitleScene");
		Run("wait 1", "tap PlayButton", "wait 3");
		Assert.Equal("ProfileSelectScene", Scene);
		// The loading scene must be logged before the target, because the scene bundle is loaded
		// there.
		Assert.True(log.IndexOf("scene loaded: DefaultLoadingScene") < log.IndexOf("scene loaded: ProfileSelectScene"));
		// Exactly one Locale-tagged object is under the controller. Its own AudioManager stays
		// inactive, so only the Italian entry sound plays and no log line reads exactly "sound:
		// entry_group".
		GameObject locale = GameObject.FindGameObjectsWithTag("Locale").Single();
		Assert.Equal("ProfileSelectSceneController-it", locale.name);
		Assert.Equal("ProfileSelectSceneController", locale.transform.parent.name);
		Assert.False(locale.transform.Find("AudioManager").gameObject.activeSelf);
		Assert.Contains("sound: entry_group_it", log);
		Assert.DoesNotContain("sound: entry_group", log);
		Assert.Equal(LocalisationManager.GetText("pick_a_player", "it"), GameObject.Find("PickAPlayer").GetComponent<TextMesh>().text);
	}

	[Fact]
	public void J10_ABundleOverrideLoadsThatBundleAndALoadedBundleAnswersOnce()
	{
		PlayerPrefs.SetString("overrideLocale", "it");
		Host.Start("TitleScene");
		// Even loaded this way, TitleScene must end up with its single Italian Locale object.
		SceneManager.LoadSceneWithLocale("TitleScene", "ProfileSelectScene");
		Run("wait 2");
		Assert.Equal("TitleSceneController-it", GameObject.FindGameObjectsWithTag("Locale").Single().name);

		// Counts the completion callback. With the Italian ProfileSelectScene bundle loaded, one
		// load must call it exactly once.
		int calls = 0;
		MonoBehaviour controller = UnityEngine.Object.FindObjectOfType<SceneController>();
		controller.StartCoroutine(LocalisationManager.LoadCurrentLocale("ProfileSelectScene", () => calls++));
		Run("wait 1");
		Assert.Equal(1, calls);
		Assert.Equal("profileselectscene-it", LocalisationManager.sceneLocaleObj.name);
		// With "en" as the last argument, the check below expects the manager to hold no scene
		// locale object.
		controller.StartCoroutine(LocalisationManager.LoadCurrentLocale("ProfileSelectScene", () => calls++, null, null, "en"));
		Run("wait 1");
		Assert.Null(LocalisationManager.sceneLocaleObj);
	}

	[Fact]
	public void CurrentLocaleFollowsTheSystemLanguageUntilALanguageIsChosen()
	{
		Assert.Equal("en", LocalisationManager.CurrentLocale);
		// An Italian device locale reads as "it" and is remembered under systemLang.
		Environment.SetEnvironmentVariable("LC_ALL", "it_IT.UTF-8");
		Assert.Equal("it", LocalisationManager.CurrentLocale);
		Assert.Equal("it", PlayerPrefs.GetString("systemLang"));
		// A device language the game has no locale for reads English.
		Environment.SetEnvironmentVariable("LC_ALL", "fr_FR.UTF-8");
		Assert.Equal("en", LocalisationManager.CurrentLocale);
		Environment.SetEnvironmentVariable("LC_ALL", "ru_RU.UTF-8");
		Assert.Equal("ru", LocalisationManager.CurrentLocale);

		// Once an override is set, later LC_ALL changes leave CurrentLocale alone, while
		// systemLang still follows the device.
		LocalisationManager.OverrideLocale = "de";
		Assert.Equal("de", LocalisationManager.CurrentLocale);
		Environment.SetEnvironmentVariable("LC_ALL", "ru");
		Assert.Equal("de", LocalisationManager.CurrentLocale);
		Assert.Equal("ru", PlayerPrefs.GetString("systemLang"));
		// Assigning CurrentLocale directly takes over from the override.
		LocalisationManager.CurrentLocale = "it";
		Assert.Equal("it", LocalisationManager.CurrentLocale);
	}

	[Fact]
	public void GetTextOfAMissingIdIsEmpty()
	{
		Assert.Equal("OK", LocalisationManager.GetText("ok_text"));
		// An unknown id gives the empty string, not null and not the id itself.
		Assert.Equal(string.Empty, LocalisationManager.GetText("no_such_id"));
	}

	[Fact]
	public void ZipEntryThatWouldLeaveTheCacheFolderIsRefused()
	{
		// Builds a served tree under dataPath whose de.zip holds an entry named "../escaped.txt"
		// beside the real bundle copied from the prepared archive.
		string folder = Path.Combine(dataPath, "served");
		string zip = Path.Combine(folder, "games", "localisation", "de.zip");
		Directory.CreateDirectory(Path.GetDirectoryName(zip));
		using (ZipArchive source = ZipFile.OpenRead(Path.Combine(Served, "games", "localisation", "de.zip")))
		using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
		{
			using (StreamWriter writer = new StreamWriter(archive.CreateEntry("../escaped.txt").Open()))
			{
				writer.Write("outside");
			}
			// Single() requires the prepared de.zip to hold exactly one entry.
			using (Stream from = source.Entries.Single().Open(), to = archive.CreateEntry("profileselectscene.de").Open())
			{
				from.CopyTo(to);
			}
		}
		Serve(folder);
		Choose("de");
		// The escaping entry is logged and not written next to Bundles. The real bundle is still
		// unpacked and the move to the title still happens.
		Assert.Contains("[log] Skipping archive entry outside bundle folder: ../escaped.txt", log);
		Assert.False(File.Exists(Path.Combine(dataPath, "escaped.txt")));
		Assert.True(File.Exists(Path.Combine(dataPath, "Bundles", "profileselectscene.de")));
		Assert.Equal("TitleScene", Scene);
	}
}
