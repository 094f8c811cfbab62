using UnityEngine;

public class GlobalUIElementKey : MonoBehaviour
{
    public string key;
    // If set to false, unlinked elements will NOT be attached to the default event
    public bool allowAttachToDefaultEvent = true;
}
