// Stand-in for the Unity engine (UnityEngine.Application and its enums): plain C# that does the real work; not Unity's code.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public enum NetworkReachability
	{
		NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork
	}

	public sealed class Application
	{
		static string dataFolder;

		public static string loadedLevelName { get; internal set; } = "";

		// The device's network: GAME_DEVICE_NETWORK wifi (the default), mobile or none.
		public static NetworkReachability internetReachability
		{
			get
			{
				switch ((Environment.GetEnvironmentVariable("GAME_DEVICE_NETWORK") ?? "wifi").ToLowerInvariant())
				{
					case "mobile": return NetworkReachability.ReachableViaCarrierDataNetwork;
					case "none": return NetworkReachability.NotReachable;
					default: return NetworkReachability.ReachableViaLocalAreaNetwork;
				}
			}
		}

		public static int targetFrameRate = -1;

		public static bool isPlaying
		{
			// This is always true here, whereas Unity gives false in the editor outside Play mode.
			get { return true; }
		}

		public static RuntimePlatform platform
		{
			// This is always LinuxPlayer here, whatever the host is; Unity reports the platform
			// actually running.
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static void LoadLevel(string name)
		{
			Engine.LoadScene(name);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			return Engine.LoadSceneAsync(name);
		}

		public static void Quit()
		{
			Engine.QuitRequested = true;
		}

		// <checkout>/Assets: GAME_ASSETS_PATH, or found above the program's folder next to Game.sln.
		public static string dataPath
		{
			get
			{
				if (dataFolder == null)
				{
					dataFolder = Environment.GetEnvironmentVariable("GAME_ASSETS_PATH");
					for (var d = new DirectoryInfo(AppContext.BaseDirectory); dataFolder == null && d != null; d = d.Parent)
						if (File.Exists(Path.Combine(d.FullName, "Game.sln")))
							dataFolder = Path.Combine(d.FullName, "Assets");
					dataFolder = dataFolder ?? Path.Combine(Directory.GetCurrentDirectory(), "Assets");
				}
				return dataFolder;
			}
		}

		public static string streamingAssetsPath
		{
			get { return dataPath + "/StreamingAssets"; }
		}

		// Engine.PersistentDataPathOverride, GAME_DATA_PATH, or ~/.local/share/<game>; created if missing.
		public static string persistentDataPath
		{
			get
			{
				string path = Engine.PersistentDataPathOverride ?? Environment.GetEnvironmentVariable("GAME_DATA_PATH")
					?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game");
				Directory.CreateDirectory(path);
				return path;
			}
		}
	}
}
