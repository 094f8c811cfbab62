/*
 * Tracks the chosen locale in PlayerPrefs and loads what each locale needs: a per-scene asset
 * bundle holding a localised prefab, and a table of localised strings read from XML in streaming
 * assets. The bundle is sought in the local cache, then in streaming assets, then optionally as a
 * downloaded zip that is unpacked into the cache. State is static and shared: LoadLocaleAsync
 * fills localeBundle and sceneLocaleObj, and ApplyAssetsToScene then clones that prefab into a
 * scene, so the coroutine must finish first. GetText keeps one language's strings in memory and
 * reloads them when another is asked for.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LocalisationManager 
{
	/// <summary>
	/// The codes double as PlayerPrefs values, bundle file extensions and XML file names;
	/// CurrentLocale treats a Language missing here as English.
	/// </summary>
	public static Dictionary<Language, string> supportedLanguageCodes = new Dictionary<Language, string>
	{
		{ Language.English_US, "en" },
		{ Language.Italian_IT, "it"},
		{ Language.Dutch_NL, "nl"},
		{ Language.German_DE, "de"},
		{ Language.Spanish_ES, "es"},
		{ Language.SpanishLatinAmerican_ESLA, "es-MX"},
		{ Language.Portuguese_BR, "pt-BR"},
		{ Language.Russian_ru, "ru"}
	};

	public static AssetBundle localeBundle = null;
	public static readonly string defaultLocalisation = "en";

	public static bool cancelRequested = false;

	public static string loadedTextLang = string.Empty;
	private static SerializableDictionary<string, string> localisedStringsDict = null;

	/// <summary>
	/// Seconds of real time the Android path of GetObjectFromFile waits for a file.
	/// </summary>
	private static readonly float FILE_TIMEOUT = 3f;	// If localised version exists, wait no more than this time to get hold of it

	public static UnityEngine.Object sceneLocaleObj;
	
	/// <summary>
	/// Updated each frame of LoadLocaleAsync's download loop and set back to null once the request
	/// completes.
	/// </summary>
	private static float? downloadProgress = null;
	public static float? DownloadProgress
	{
		get { return downloadProgress; }
	}

	private static string bundleCachePath = string.Empty;
	
	public static bool IsLanguageSupported(Language lang)
	{
		return supportedLanguageCodes.ContainsKey(lang);
	}

	public static bool IsUsingDefaultLocale()
	{
		return CurrentLocale.Equals(LocalisationManager.defaultLocalisation);
	}

	public static event Action currentLocaleUpdated;
	public static string CurrentLocale
	{
		// Reading the locale writes PlayerPrefs and may fire currentLocaleUpdated. OverrideLocale
		// wins over the stored "locale", which wins over the system language code. For example, if
		// the device changed from German to Italian, the stored "de" differs from "it", so
		// "locale" is dropped and, with no override, "it" is returned.
		get
		{	
			// Reset the stored locale if the user has changed their main system language since launching the app
			string storedSystemLang = PlayerPrefs.GetString("systemLang");
			// A device language without a locale of its own (French, Norwegian, ...) reads English.
			Language systemLanguage = NativeBridge.CurrentSystemLanguage();
			string currentSystemLang = LocalisationManager.supportedLanguageCodes[IsLanguageSupported(systemLanguage) ? systemLanguage : Language.English_US];
			
			if (storedSystemLang != currentSystemLang)
			{
				PlayerPrefs.SetString("systemLang", currentSystemLang);
				PlayerPrefs.DeleteKey("locale");
			}

			// Check whether the current language has been changed via an in-game dropdown list
			string storedLang = PlayerPrefs.GetString("locale",null);
			string currentLang = OverrideLocale;
			// PlayerPrefs returns the null default when the key was never set, so with no override
			// the stored locale is left alone and no event fires.
			if (currentLang != null && storedLang != currentLang)
			{
				PlayerPrefs.SetString ("locale", currentLang);
				if (currentLocaleUpdated != null)
					currentLocaleUpdated();
			}

			return PlayerPrefs.GetString ("locale", currentSystemLang);
		}

		set
		{
			// Setting always fires currentLocaleUpdated, even when the value is unchanged.
			PlayerPrefs.SetString("locale", value);
			// A language chosen in game (OverrideLocale) wins at each read, so it takes the set value too.
			if (OverrideLocale != null)
				OverrideLocale = value;

			if (currentLocaleUpdated != null)
				currentLocaleUpdated ();

		}
	}
	
	
	
	public static string OverrideLocale
	{
		get
		{
			return PlayerPrefs.GetString("overrideLocale", null);
		}
		
		set
		{
			PlayerPrefs.SetString("overrideLocale", value);	
		}
	}
	
	public static string BundleCachePath
	{
		get
		{
			// Built once on first use; the folder is created if absent.
			if (string.IsNullOrEmpty(bundleCachePath))
			{
				bundleCachePath = Path.Combine(Application.persistentDataPath, "Bundles");
				
				if (!Directory.Exists(bundleCachePath))
				{
					Directory.CreateDirectory(bundleCachePath);
				}
			}
			
			return bundleCachePath;
		}
	}
	
	
	/// <summary>
	/// Returns candidates in search order: cache, streaming assets, then the download base. The
	/// bundle file is the lower-cased scene name with the locale as its extension, e.g. scene
	/// "Level1" and locale "es-MX" give "level1.es-mx". The cache entry carries a "file:" prefix so
	/// WWW can read it.
	/// </summary>
	static string[] GetLoadPaths(string locale, string sceneName, bool downloadAllowed)
	{
		List<string> newList = new List<string>{ 
			Path.Combine(string.Format("file:{0}", BundleCachePath), Path.ChangeExtension(sceneName.ToLower(), locale.ToLower())),
 			Path.Combine(Path.Combine(Application.streamingAssetsPath,"Bundles"), Path.ChangeExtension(sceneName.ToLower(), locale.ToLower()))
		};

		if (downloadAllowed)
		{
			newList.Add("http://downloads.example/games/localisation");
		}
		
		return newList.ToArray();
	}
	
	
	public static void ClearBundleCache()
	{
		// Only files directly in the cache folder are deleted; folders made by unpacking archives
		// stay.
		foreach (string file in Directory.GetFiles(BundleCachePath))
		{
			File.Delete(file);
		}
	}
	
	/// <summary>
	/// Only returns the enumerator; nothing loads until the caller runs it as a coroutine. A null
	/// locale means the current one, read through CurrentLocale with its side effects.
	/// </summary>
	public static IEnumerator LoadCurrentLocale(string sceneName, Action loadFinishedCallback = null, Action downloadStartCallback = null, Action downloadFailedCallback = null, string locale = null, bool downloadAllowed = false)
	{
		if (locale == null)
		{
			locale = LocalisationManager.CurrentLocale;
		} 		

		Debug.Log("Loading localised scene prefab " + sceneName + " for locale " + locale);
		return LocalisationManager.LoadLocaleAsync(locale, sceneName, loadFinishedCallback, downloadStartCallback, downloadFailedCallback, downloadAllowed);
	}

	public static void ApplyAssetsToScene(GameObject rootObj)
	{	
		Debug.Log("ApplyAssets " + rootObj.name);
		// Removes the previous clone, found by its "Locale" tag under rootObj; Destroy takes
		// effect at the end of the frame.
		foreach(GameObject o in GameObject.FindGameObjectsWithTag("Locale").Where( g => { return g.transform.IsChildOf(rootObj.transform); } ))
		{
			UnityEngine.Object.Destroy(o);
		}

		{
			AudioManager audioManager = (AudioManager)UnityEngine.Object.FindObjectOfType(typeof(AudioManager));
			if (audioManager && sceneLocaleObj)
			{
				Debug.Log("AM found");
				audioManager.Initialise(); // Force bank load with defaults..
			}

			// SceneLocaleObj is a prefab with scene localisations and audiomanager, we clone it..
			{
				if (sceneLocaleObj)
				{
					Debug.Log("Found Scene object " + sceneLocaleObj.name);
					GameObject loadedObj = (GameObject)UnityEngine.Object.Instantiate(sceneLocaleObj);
					// Named after the root and locale, e.g. "GameScene-es", and tagged so the next
					// call can find and remove it.
					loadedObj.name = string.Join("-", new string[]{rootObj.name, CurrentLocale});
					loadedObj.tag = "Locale";
					loadedObj.transform.parent = rootObj.transform;

					// Manually aquire and setup audio manager..
					AudioManager localeAM = loadedObj.GetComponentInChildren<AudioManager>();

					// The clone's clips go to the scene's existing AudioManager, and the clone's
					// own AudioManager is switched off so only one runs.
					audioManager.RegisterAudioClips(localeAM.sceneAudio);
					localeAM.gameObject.SetActive(false);
				}
				else
				{
					Debug.Log("Scene object null");
				}
			}
		}
	}

	public static void UnloadCurrentAssetBundle()
	{
		// The prefab reference is dropped before Unload(true), which also unloads assets already
		// loaded from the bundle.
		if(sceneLocaleObj != null)
		{
			sceneLocaleObj = null;
		}

		if(localeBundle != null)
		{
			localeBundle.Unload(true);
			localeBundle = null;
		}
	}	
	
	public static IEnumerator LoadLocaleAsync(string locale, string sceneName, Action loadFinishedCallback, Action downloadStartCallback, Action downloadFailedCallback, bool downloadAllowed)
	{
		Debug.Log("LoadLocaleAsync");
		// Cleared on entry so a cancel left over from an earlier load cannot stop this one.
		cancelRequested = false;

		if (string.IsNullOrEmpty(locale) ||	string.IsNullOrEmpty(sceneName))
		{
			if (loadFinishedCallback != null)
			{
				Debug.Log("Callback");
				loadFinishedCallback();
			}

			yield break;
		}

		// The bundle is named after its locale when it loads, so another locale's bundle for the scene is loaded anew.
		if(sceneLocaleObj != null && sceneLocaleObj.name.Contains(sceneName.ToLower()) && localeBundle.name == locale.ToLower())
		{
			Debug.Log("Scene already loaded");
			if (loadFinishedCallback != null)
				loadFinishedCallback();
			yield break;
		}

		if(localeBundle != null)
		{
			UnloadCurrentAssetBundle();
		}

		// The default locale uses no bundle: any loaded bundle is released and the load ends at
		// once.
		if(locale == defaultLocalisation)
		{
			UnloadCurrentAssetBundle();

			if (loadFinishedCallback != null)
			{
				Debug.Log("Callback");
				loadFinishedCallback();
			}

			yield break;
		}
		
		string[] assetLoadPaths = GetLoadPaths(locale, sceneName, downloadAllowed);

		foreach (string loadPath in assetLoadPaths)
		{
			// Stops at the first path that yields a bundle; only the download entry starts with
			// "http".
			if(localeBundle != null)
			{
				break;
			}
			
			bool isDownload = (loadPath.IndexOf("http") == 0);
			
			if (isDownload)
			{
				// Fetches "<locale>.zip" from the download base, e.g. "es-MX.zip".
				string downloadPath = Path.Combine(loadPath, Path.ChangeExtension(locale, "zip"));
				
				Debug.Log("Download from: " + downloadPath);
				
				WWW www = new WWW(downloadPath);
				
				if (downloadStartCallback != null)
				{
					downloadStartCallback();
				}
				
				// failedConnectionTimer grows by Time.deltaTime while progress stays the same and
				// resets when it moves, so 20 s without progress counts as a failure. Each failure
				// branch leaves the loop only when downloadFailedCallback is given. A cancel ends
				// the coroutine without calling any callback.
				float failedTimeout = 20f;
				float failedConnectionTimer = 0f;
				
				float previousProgress = www.progress;
				
				while (!www.isDone)
				{
					if (cancelRequested == true)
					{
						cancelRequested = false;	// Just re-set this now..
						Debug.Log("Download Cancelled");
						yield break;
					}
					
					// Any connection other than a local-area one, including mobile data, counts as
					// a failure.
					if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
					{
						if (downloadFailedCallback != null)
						{
							Debug.Log("Download Failed Callback");
							downloadFailedCallback();
							yield break;
						}
					}
					else if (previousProgress == www.progress)
					{
						failedConnectionTimer += Time.deltaTime;
						
						if (failedConnectionTimer > failedTimeout)
						{
							if (downloadFailedCallback != null)
							{
								Debug.Log("Download Failed Callback");
								downloadFailedCallback();
								yield break;
							}
						}
					}
					else
					{
						failedConnectionTimer = 0f;
					}
					
					downloadProgress = www.progress;
					
					previousProgress = downloadProgress.Value;
					yield return null;
				}
				
				downloadProgress = null;
				
				if (www.error != null)
				{
					if (downloadFailedCallback != null)
					{
						Debug.Log("Download Failed Callback: " + www.error);
						downloadFailedCallback();
						yield break;
					}
				}
				else
				{
					// The archive is written to persistent storage, unpacked into the bundle cache
					// and then deleted.
					string zipPath = Path.Combine(Application.persistentDataPath, Path.ChangeExtension(locale, "zip"));
					File.WriteAllBytes(zipPath, www.bytes);
					
					// find place to retreive assets in bundle..
					ExtractBundleArchive(zipPath, BundleCachePath);
					File.Delete(zipPath);
				}
			}

			// After a download, the bundle is read from the cache path, where the unpacked archive
			// is expected to have put it.
			string bundlePath = !isDownload ? loadPath : assetLoadPaths[0];
			
			Debug.Log("Checking for asset bundle at path: " + bundlePath);
			
			WWW bundleRequest = new WWW (bundlePath);
			yield return bundleRequest;

			if (string.IsNullOrEmpty(bundleRequest.error) && bundleRequest.assetBundle != null)
			{
				localeBundle = bundleRequest.assetBundle;
			}
			else
				Debug.Log(bundleRequest.error);
		}


		if (localeBundle != null)
		{
			// The last asset name containing ".prefab" is the one loaded. The bundle is renamed
			// after the lower-cased locale so the already-loaded check can match it later.
			string[] allAssetNames = localeBundle.GetAllAssetNames();
			
			if (allAssetNames.Length > 0)
			{
				string toLoad = string.Empty;
				
				foreach(string s in allAssetNames)
				{
					if (s.Contains(".prefab"))
					{
						toLoad = s;
					}
				}

				Debug.Log("Loading!");
				localeBundle.name = locale.ToLower();
				sceneLocaleObj = null;

				AssetBundleRequest abr = localeBundle.LoadAssetAsync(toLoad, typeof (GameObject));
				yield return abr;
				
				sceneLocaleObj = abr.asset;
			}

			else
			{
				Debug.Log("Clearing scene locale object");
				sceneLocaleObj = null;
			}
		}

		// Frees assets no longer referenced now that the previous bundle is unloaded.
		Resources.UnloadUnusedAssets();

		if (loadFinishedCallback != null)
		{
			Debug.Log("Locale load Callback");
			loadFinishedCallback();
		}
	}
	
	private static void ExtractBundleArchive(string zipPath, string targetFolder)
	{
		// basePath ends in a separator, so the prefix test below matches only paths inside the
		// folder and not a sibling such as "Bundles2".
		string basePath = Path.GetFullPath(targetFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		ICSharpCode.SharpZipLib.Zip.ZipFile zipFile = new ICSharpCode.SharpZipLib.Zip.ZipFile(zipPath);
		try
		{
			foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry entry in zipFile)
			{
				string entryPath = Path.GetFullPath(Path.Combine(basePath, entry.Name));
				// Each entry is resolved to a full path first; a name such as "../x" resolves
				// outside basePath and is skipped.
				if (!entryPath.StartsWith(basePath, StringComparison.Ordinal))
				{
					Debug.Log("Skipping archive entry outside bundle folder: " + entry.Name);
					continue;
				}

				if (entry.IsDirectory)
				{
					Directory.CreateDirectory(entryPath);
					continue;
				}

				if (!entry.IsFile)
				{
					continue;
				}

				Directory.CreateDirectory(Path.GetDirectoryName(entryPath));
				using (Stream input = zipFile.GetInputStream(entry))
				using (FileStream output = File.Create(entryPath))
				{
					byte[] buffer = new byte[4096];
					int read;
					while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
					{
						output.Write(buffer, 0, read);
					}
				}
			}
		}
		finally
		{
			zipFile.Close();
		}
	}

	public static string GetText(string id)
	{
		return LocalisationManager.GetText(id, LocalisationManager.CurrentLocale);
	}

	public static string GetText(string id, string language)
	{
		// Only one language's strings are kept; asking for another reloads from disk. If loading
		// fails, the dictionary stays null, an error is logged and every lookup returns an empty
		// string, as it does for an absent id.
		if (LocalisationManager.localisedStringsDict == null || !language.Equals(LocalisationManager.loadedTextLang))
		{
			LocalisationManager.LoadLocalisedStrings(language);
			LocalisationManager.loadedTextLang = language;
		}

		if (LocalisationManager.localisedStringsDict == null)
		{
			Debug.LogError("The localisedStringsDict object was null. The localised text file for " + language + " could not be loaded.");
		}

		if (LocalisationManager.localisedStringsDict != null && LocalisationManager.localisedStringsDict.ContainsKey(id))
		{
			return LocalisationManager.localisedStringsDict[id];
		}
		return string.Empty;
	}

	private static void LoadLocalisedStrings(string lang)
	{
		if (LocalisationManager.localisedStringsDict != null)
		{
			LocalisationManager.localisedStringsDict.Clear();
		}
		
		LocalisationManager.localisedStringsDict = null;
		
		string filePath = LocalisationManager.GetLocalisedXMLPath(lang);

		Debug.Log(filePath);

		LocalisationManager.localisedStringsDict = LocalisationManager.GetObjectFromFile<SerializableDictionary<string, string>>(filePath);
	}

	/// <summary>
	/// e.g. "es-MX" resolves to &lt;streamingAssetsPath&gt;/LocalisedStrings/es-MX.xml.
	/// </summary>
	private static string GetLocalisedXMLPath (string lang)
	{
		string folderPath = Path.Combine(Application.streamingAssetsPath, "LocalisedStrings");
		return Path.Combine(folderPath, Path.ChangeExtension(lang, "xml"));
	}

	private static T GetObjectFromFile<T>(string path)
	{
		if (Application.platform == RuntimePlatform.Android) 
		{
			WWW www = new WWW(path);
			float currentTime = Time.realtimeSinceStartup;
			while (!www.isDone)
			{
				if (Time.realtimeSinceStartup >= currentTime + LocalisationManager.FILE_TIMEOUT)
				{
					Debug.LogError("WWWTimeoutError: The WWW object took too long to retreive the file at \"" + path + "\"");
					break;
				}
			}
			
			if (www.error != null)
			{
				Debug.Log(www.error);
			}
			
			return (T)LocalisationManager.DeserializeObjectFromString(typeof(T), www.text);
		}
		else
		{
			return (T)LocalisationManager.DeserializeObjectFromFile(typeof(T), path);
		}
	}
	

	private static object DeserializeObjectFromFile(Type type, string path)
	{
		if (File.Exists(path))
		{
			XmlSerializer serializer = new XmlSerializer(type);
			TextReader reader = new StreamReader(path);
			object o = serializer.Deserialize(reader);
			reader.Close();
			
			return o;
		}
		return null;
	}

	private static object DeserializeObjectFromString(Type type, string xmlString)
	{
		if (xmlString != null)
		{
			XmlSerializer serializer = new XmlSerializer(type);
			TextReader reader = new StringReader(xmlString);
			object o = serializer.Deserialize(reader);
			reader.Close();
			
			return o;
		}
		return null;
	}
}
