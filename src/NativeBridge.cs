/*
 * Static wrappers that call static methods of an Android Java bridge class through
 * AndroidJavaClass, which UnityAndroidBridgeJavaClass creates once and caches. Confirmation
 * dialogues and permission checks store a callback and create a new AndroidNativeMessageReceiver
 * object before calling Java. ConfirmationDialogueCallback and CheckApplicationPermissionsCallback
 * pass a result to the stored callback when one is set. Each request replaces the previous
 * callback, so only the latest caller hears back.
 */
using UnityEngine;

public class NativeBridge
{

	private const string ANDROID_NATIVE_PACKAGE_NAME = "net.fendebex.unityandroidnative.UnityAndroidBridge";

	static AndroidJavaClass ajc;
	
	private static AndroidJavaClass UnityAndroidBridgeJavaClass
	{
		get
		{
			if (ajc == null)
			{
				ajc = new AndroidJavaClass(ANDROID_NATIVE_PACKAGE_NAME);
				
				if (ajc == null)
					Debug.Log ("Can't find Unity Android Bridge in package: " + ANDROID_NATIVE_PACKAGE_NAME);
			}
			
			return ajc;
		}
	}

    public static Language CurrentSystemLanguage()
    {
        // Builds its own AndroidJavaClass instead of using the cached one.
        AndroidJavaClass ajc = new AndroidJavaClass(ANDROID_NATIVE_PACKAGE_NAME);
        // Matching is exact and case-sensitive; e.g. en_GB or fr_BE fall to the default.
        string javaLanguage = ajc.CallStatic<string>("getLocale");
        // Unlisted locales fall back to English_US; fr_CA maps to French_FR; Norwegian, Polish, Swedish and Russian match with or without their country.
        switch (javaLanguage)
        {
            case "en_US":
                return Language.English_US;
            case "pt_BR":
                return Language.Portuguese_BR;
            case "nl_NL":
                return Language.Dutch_NL;
            case "fr_FR":
                return Language.French_FR;
			case "fr_CA":
                return Language.French_FR;
            case "de_DE":
                return Language.German_DE;
            case "it_IT":
                return Language.Italian_IT;
			case "es_ES":
                return Language.Spanish_ES;
            case "es_US":
                return Language.SpanishLatinAmerican_ESLA;
            case "no_NO":
            case "no":
                return Language.Norwegian_no;
            case "pl_PL":
            case "pl":
                return Language.Polish_pl;
            case "sv_SE":
            case "sv":
                return Language.Swedish_sv;
            case "ru_RU":
            case "ru":
                return Language.Russian_ru;
            default:
                return Language.English_US;
        }
    }

	public static void DisplayConfirmationDialogue(string title, string message, string confirm, string cancel, System.Action<bool> callback = null)
	{
		// A null callback clears any earlier one, so a result still pending from an earlier
		// request is then dropped.
		confirmationCallback = callback;
		// Each call adds another receiver object to the scene.
		GameObject gameObject = new GameObject("AndroidNativeMessageReceiver");
		gameObject.AddComponent<AndroidNativeMessageReceiver>();

		UnityAndroidBridgeJavaClass.CallStatic("displayConfirmationDialogue", title, message, confirm, cancel);
	}
	
	static System.Action<bool> confirmationCallback;
	
	/// <summary>
	/// Only the most recently stored confirmation callback is called.
	/// </summary>
	public static void ConfirmationDialogueCallback(bool confirmed)
	{
		if (confirmationCallback != null)
			confirmationCallback(confirmed);
	}

	public static void DisplayAlertDialogue(string title, string message, string cancelText)
	{
		UnityAndroidBridgeJavaClass.CallStatic("displayAlertDialogue", title, message, cancelText);
    }

	static System.Action<bool> permissionsCallback;
	
	public static void CheckApplicationPermissions(System.Action<bool> callback = null)
	{
		permissionsCallback = callback;
		GameObject gameObject = new GameObject("AndroidNativeMessageReceiver");
		gameObject.AddComponent<AndroidNativeMessageReceiver>();
		UnityAndroidBridgeJavaClass.CallStatic("checkApplicationPermissions");
	}

    public static void CheckApplicationPermissionsCallback(bool granted)
    {
        if (permissionsCallback != null)
        {
            permissionsCallback(granted);
        }
    }

    public static int DeviceMaximumTextureSize()
    {
        return UnityAndroidBridgeJavaClass.CallStatic<int>("getDeviceMaximumTextureSize");
    }
	
	public static void CloseApplication()
	{
		UnityAndroidBridgeJavaClass.CallStatic("closeApplication");
    }

    public static bool GetAutorotateSetting()
    {
        int ret = UnityAndroidBridgeJavaClass.CallStatic<int>("getAutorotateSetting");
        // Java returns an int; any nonzero value means autorotate is on.
        return (ret != 0 ? true : false);
    }

    public static bool CheckDeviceHasFreeMemory(int bytesRequired)
    {
        // bytesRequired is passed as a Java int to diskHasFreeSpace.
        return (UnityAndroidBridgeJavaClass.CallStatic<bool>("diskHasFreeSpace", bytesRequired));
    }
}
