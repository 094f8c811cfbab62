// Stand-in for the Android device side of the game's Java bridge class (…UnityAndroidBridge): answers as a device would, replies by message on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Settings (environment): LC_ALL / LANG (locale, e.g. en_US.UTF-8 gives "en_US"; default en_US),
	/// GAME_DEVICE_PERMISSIONS=deny, GAME_DEVICE_FREE_BYTES (caps the real free space),
	/// GAME_DEVICE_MAX_TEXTURE_SIZE (default 4096), GAME_DEVICE_AUTOROTATE (0 or 1, default 1).
	/// </summary>
	public static class AndroidDevice
	{
		const string Receiver = "AndroidNativeMessageReceiver";

		class Reply
		{
			public GameObject target;
			public bool hadTarget;
			public string method, value;
		}

		static readonly List<Reply> replies = new List<Reply>();
		static Reply dialogue;

		internal static void ResetState()
		{
			replies.Clear();
			dialogue = null;
		}

		/// <summary>Host: answers the open confirmation dialogue (the player's `answer yes|no`); false when none is open.</summary>
		public static bool AnswerDialogue(bool yes)
		{
			if (dialogue == null)
				return false;
			Engine.Log("device: dialogue answered " + (yes ? "yes" : "no"));
			dialogue.value = yes ? "true" : "false";
			Send(dialogue);
			dialogue = null;
			return true;
		}

		internal static object Call(string className, string method, object[] args)
		{
			if (!className.EndsWith(".UnityAndroidBridge"))
				throw new InvalidOperationException("No Java class " + className + " on this device");
			switch (method)
			{
				case "getLocale":
					return Locale();
				case "checkApplicationPermissions":
					bool granted = !string.Equals(Environment.GetEnvironmentVariable("GAME_DEVICE_PERMISSIONS"), "deny", StringComparison.OrdinalIgnoreCase);
					Engine.Log("device: permissions " + (granted ? "granted" : "denied"));
					Send(Prepare("PermissionsChecked", granted ? "true" : "false"));
					return null;
				case "displayConfirmationDialogue":
					Engine.Log("device: dialogue \"" + args[0] + "\": " + args[1] + " [" + args[2] + " / " + args[3] + "] (answer yes|no)");
					dialogue = Prepare("ConfirmDialogueDismissed", null);
					return null;
				case "displayAlertDialogue":
					Engine.Log("device: alert \"" + args[0] + "\": " + args[1] + " [" + args[2] + "]");
					return null;
				case "getDeviceMaximumTextureSize":
					return Setting("GAME_DEVICE_MAX_TEXTURE_SIZE", 4096L);
				case "getAutorotateSetting":
					return Setting("GAME_DEVICE_AUTOROTATE", 1L);
				case "diskHasFreeSpace":
					long needed = Convert.ToInt64(args[0]);
					long free = Math.Min(FreeBytes(), Setting("GAME_DEVICE_FREE_BYTES", long.MaxValue));
					Engine.Log("device: " + free + " bytes free, " + needed + " needed");
					return free >= needed;
				case "closeApplication":
					Engine.Log("device: application closed");
					Engine.QuitRequested = true;
					return null;
			}
			throw new InvalidOperationException("No Java method " + className + "." + method);
		}

		static string Locale()
		{
			string value = Environment.GetEnvironmentVariable("LC_ALL");
			if (string.IsNullOrEmpty(value))
				value = Environment.GetEnvironmentVariable("LANG");
			value = (value ?? "").Split('.', '@')[0];
			return value == "" || value == "C" || value == "POSIX" ? "en_US" : value;
		}

		static long Setting(string name, long fallback)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? fallback : long.Parse(value);
		}

		/// <summary>Free space of the drive (mount) holding persistentDataPath.</summary>
		static long FreeBytes()
		{
			string path = Path.GetFullPath(Application.persistentDataPath);
			DriveInfo drive = DriveInfo.GetDrives()
				.Where(d => path.StartsWith(d.RootDirectory.FullName))
				.OrderByDescending(d => d.RootDirectory.FullName.Length)
				.FirstOrDefault();
			return drive == null ? new DriveInfo(path).AvailableFreeSpace : drive.AvailableFreeSpace;
		}

		static Reply Prepare(string method, string value)
		{
			// The game makes the receiver object just before the call; a receiver gone by the reply's frame loses it.
			GameObject target = GameObject.Find(Receiver);
			return new Reply { target = target, hadTarget = target != null, method = method, value = value };
		}

		static void Send(Reply reply)
		{
			replies.Add(reply);
			Engine.BeforeUpdate -= Deliver;
			Engine.BeforeUpdate += Deliver;
		}

		static void Deliver()
		{
			Reply[] due = replies.ToArray();
			replies.Clear();
			foreach (Reply reply in due)
			{
				GameObject target = reply.hadTarget ? reply.target : GameObject.Find(Receiver);
				if (target == null)
					Engine.Log("device: reply " + reply.method + " lost, no " + Receiver);
				else
					target.SendMessage(reply.method, reply.value, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
