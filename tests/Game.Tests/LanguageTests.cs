using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// J3 (choosing a language in LanguageSelectScene: bundled, downloaded, failed, cancelled) and J10's locale part,
/// with the game's download host sent to a local server that each test starts and stops itself.
/// </summary>
public class LanguageTests : JobTest
{
	readonly string language = Environment.GetEnvironmentVariable("LC_ALL");
	readonly int port;
	TcpListener server;

	public LanguageTests()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Environment.SetEnvironmentVariable("LC_ALL", "en_US.UTF-8");
		Environment.SetEnvironmentVariable("GAME_WWW_HOSTS", "downloads.example=127.0.0.1:" + port);
	}

	public override void Dispose()
	{
		StopServer();
		Environment.SetEnvironmentVariable("LC_ALL", language);
		Environment.SetEnvironmentVariable("GAME_WWW_HOSTS", null);
		base.Dispose();
	}

	/// <summary>
	/// The download server's stand-in: serves a folder's files on 127.0.0.1 until StopServer. A plain socket, as
	/// HttpListener refuses requests whose Host header (the game's host, which the WWW stand-in keeps) is not its own.
	/// </summary>
	void Serve(string folder)
	{
		server = new TcpListener(IPAddress.Loopback, port);
		server.Start();
		TcpListener listener = server;
		Task.Run(() =>
		{
			while (true)
			{
				try
				{
					using (TcpClient client = listener.AcceptTcpClient())
					using (NetworkStream stream = client.GetStream())
					{
						StreamReader reader = new StreamReader(stream);
						string file = Path.Combine(folder, reader.ReadLine().Split(' ')[1].TrimStart('/'));
						while (!string.IsNullOrEmpty(reader.ReadLine()))
						{
						}
						byte[] body = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
						stream.Write(Encoding.ASCII.GetBytes((body.Length > 0 ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n"));
						stream.Write(body);
					}
				}
				catch (Exception)
				{
					return;
				}
			}
		});
	}

	void StopServer()
	{
		if (server != null)
		{
			server.Stop();
			server = null;
		}
	}

	static string Served
	{
		get { return Path.Combine(Application.dataPath, "DownloadServer"); }
	}

	static LanguageSelectSceneController Controller
	{
		get { return UnityEngine.Object.FindObjectOfType<LanguageSelectSceneController>(); }
	}

	void Choose(string code)
	{
		Host.Start("LanguageSelectScene");
		Run("wait 1", "tap Language_" + code, "wait 1.5");
	}

	[Fact]
	public void J3_BundledLanguageLoadsFromStreamingAssetsAndTheTitleReadsIt()
	{
		Choose("it");
		Assert.Equal("TitleScene", Scene);
		Assert.Equal("it", LocalisationManager.OverrideLocale);
		Assert.Equal("it", LocalisationManager.CurrentLocale);
		Assert.Equal("Annulla", LocalisationManager.GetText("cancel_text"));
		Assert.Equal("profileselectscene-it", LocalisationManager.sceneLocaleObj.name);
		Assert.DoesNotContain(log, l => l.Contains("Download from"));
		Assert.Equal("sprite logo_it", Host.Screen().Split('\n').First(l => l.StartsWith("Logo ")).Split(") ")[1]);
	}

	[Fact]
	public void J3_DownloadedLanguageIsUnpackedIntoTheCacheAndLaterLoadsFindItThere()
	{
		Serve(Served);
		Choose("de");
		Assert.Contains("[log] Locale download started", log);
		Assert.Equal("TitleScene", Scene);
		Assert.Equal("de", LocalisationManager.OverrideLocale);
		Assert.True(File.Exists(Path.Combine(dataPath, "Bundles", "profileselectscene.de")));
		Assert.False(File.Exists(Path.Combine(dataPath, "de.zip")));

		StopServer();
		Run("tap PlayButton", "wait 3");
		Assert.Equal("ProfileSelectScene", Scene);
		Assert.Contains("sound: entry_group_de", log);
		Assert.Single(log, l => l.Contains("Download from"));
	}

	[Fact]
	public void J3_FailedDownloadShowsTheErrorAndKeepsTheLanguage()
	{
		Choose("de");
		Assert.Equal("LanguageSelectScene", Scene);
		Assert.NotNull(GameObject.Find("ErrorImage"));
		Assert.Null(GameObject.Find("ProgressBar"));
		Assert.Equal("No connection. Please check your internet connection and try again.", GameObject.Find("DownloadText").GetComponent<TextMesh>().text);
		Assert.Equal("en", Controller.switchToLanguage);
		Assert.Null(LocalisationManager.OverrideLocale);
		Assert.False(Directory.EnumerateFiles(LocalisationManager.BundleCachePath).Any());
	}

	[Fact]
	public void J3_BackOnTheDownloadShowsTheListAgainAndBackOnTheListGoesToTheTitle()
	{
		Choose("de");
		Run("key Escape", "wait 2.5");
		Assert.Null(GameObject.Find("DownloadModal"));
		Assert.Equal(Vector3.forward, Controller.languageModal.transform.localPosition);
		Assert.True(Controller.languageModal.isActive);
		Assert.All(Controller.disableColliders, c => Assert.True(c.enabled));
		Assert.Equal("en", Controller.switchToLanguage);

		Run("key Escape", "wait 1");
		Assert.Equal("TitleScene", Scene);
		Assert.Null(LocalisationManager.OverrideLocale);
	}

	[Fact]
	public void J10_OverrideLocaleLoadsTheSceneBundleInTheLoadingSceneAndTheSceneAppliesIt()
	{
		PlayerPrefs.SetString("overrideLocale", "it");
		Host.Start("TitleScene");
		Run("wait 1", "tap PlayButton", "wait 3");
		Assert.Equal("ProfileSelectScene", Scene);
		Assert.True(log.IndexOf("scene loaded: DefaultLoadingScene") < log.IndexOf("scene loaded: ProfileSelectScene"));
		GameObject locale = GameObject.FindGameObjectsWithTag("Locale").Single();
		Assert.Equal("ProfileSelectSceneController-it", locale.name);
		Assert.Equal("ProfileSelectSceneController", locale.transform.parent.name);
		Assert.False(locale.transform.Find("AudioManager").gameObject.activeSelf);
		Assert.Contains("sound: entry_group_it", log);
		Assert.DoesNotContain("sound: entry_group", log);
		Assert.Equal(LocalisationManager.GetText("pick_a_player", "it"), GameObject.Find("PickAPlayer").GetComponent<TextMesh>().text);
	}

	[Fact]
	public void CurrentLocaleFollowsTheSystemLanguageUntilALanguageIsChosen()
	{
		Assert.Equal("en", LocalisationManager.CurrentLocale);
		Environment.SetEnvironmentVariable("LC_ALL", "it_IT.UTF-8");
		Assert.Equal("it", LocalisationManager.CurrentLocale);
		Assert.Equal("it", PlayerPrefs.GetString("systemLang"));

		LocalisationManager.OverrideLocale = "de";
		Assert.Equal("de", LocalisationManager.CurrentLocale);
		Environment.SetEnvironmentVariable("LC_ALL", "ru");
		Assert.Equal("de", LocalisationManager.CurrentLocale);
		Assert.Equal("ru", PlayerPrefs.GetString("systemLang"));
	}

	[Fact]
	public void GetTextOfAMissingIdIsEmpty()
	{
		Assert.Equal("OK", LocalisationManager.GetText("ok_text"));
		Assert.Equal(string.Empty, LocalisationManager.GetText("no_such_id"));
	}

	[Fact]
	public void ZipEntryThatWouldLeaveTheCacheFolderIsRefused()
	{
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
			using (Stream from = source.Entries.Single().Open(), to = archive.CreateEntry("profileselectscene.de").Open())
			{
				from.CopyTo(to);
			}
		}
		Serve(folder);
		Choose("de");
		Assert.Contains("[log] Skipping archive entry outside bundle folder: ../escaped.txt", log);
		Assert.False(File.Exists(Path.Combine(dataPath, "escaped.txt")));
		Assert.True(File.Exists(Path.Combine(dataPath, "Bundles", "profileselectscene.de")));
		Assert.Equal("TitleScene", Scene);
	}
}
