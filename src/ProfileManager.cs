/*
 * Holds the active UserProfile in a static field and offers static helpers that build UserProfile
 * objects for a slot id, check whether stored profile data exists, and clear it. Each
 * GetUserProfile call builds a new UserProfile, so callers never share instances.
 */
using UnityEngine;

public class ProfileManager : MonoBehaviour
{
    private const string PROFILE_PREFIX = "UserProfile_";
    private const int MAX_PROFILES = 4;
    private static UserProfile _activeProfile = null;

    public static UserProfile ActiveProfile 
    {
        get {
			// When no profile has been chosen yet, slot 0 is loaded and named "Dev Profile", so
			// callers always get an object.
			if (_activeProfile == null) {
                LoadProfileData(0);
				_activeProfile.Name = "Dev Profile";
			}
            return _activeProfile;
        }

        set { _activeProfile = value; }
    }

    public static void CreateNewProfile(int id, string name) 
    {
        _activeProfile = new UserProfile(id, name);
		Debug.Log("Created new profile " + id + " with name: " + name);
    }

    public static void LoadProfileData(int id) 
    {
        _activeProfile = null;
        _activeProfile = new UserProfile(id);
		Debug.Log("Profile " + id + " loaded: " + _activeProfile.Name);
    }

    public static void ClearProfileData()
    {
		if(_activeProfile != null)
		{
			Debug.Log("Cleared profile " + _activeProfile.Id + "'s (" + _activeProfile.Name + ") data");
			_activeProfile.ClearData();
		}
	}

	public static void ClearAllProfileData()
	{
		Debug.Log("Cleared all profile data");
		// The bound is inclusive, so ids 0 through 4 are cleared, five in all.
		for(int i=0; i<=MAX_PROFILES; i++)
		{
			ProfileManager.GetUserProfile(i).ClearData();
		}
	}

	public static void ClearProfileDataWithID(int id)
	{
		Debug.Log("Cleared profile data with ID " + id);
		ProfileManager.GetUserProfile(id).ClearData();
	}

	public static UserProfile GetUserProfile(int id)
	{
			return new UserProfile(id);
	}

    public static bool ProfileExists(int slotId)
    {
        // A slot counts as existing only when UserProfile.GetProfileData finds stored data for it.
        return (UserProfile.GetProfileData(slotId) != null);
    }

    public static string GetProfileName(int id)
    {
        UProfile profile = UserProfile.GetProfileData(id);
        if(profile != null) return profile.Name;
        return null;
    }
}
