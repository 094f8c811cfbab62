using UnityEngine;

public class AndroidNativeMessageReceiver : MonoBehaviour
{
  /// <summary>
  /// Any string other than exactly "true" counts as declined; the receiver destroys itself after
  /// the single callback it exists for.
  /// </summary>
  public void ConfirmDialogueDismissed(string confirmedMessage)
  {
    // Unity messaging system sends string params
    bool confirmed = confirmedMessage == "true" ? true : false;
    NativeBridge.ConfirmationDialogueCallback(confirmed);
    Destroy(gameObject);
  }

  public void PermissionsChecked(string grantedMessage)
  {
    // Unity messaging system sends string params
    bool granted = grantedMessage == "true" ? true : false;
    // Only the exact string "true" is treated as granted.
    NativeBridge.CheckApplicationPermissionsCallback(granted);
    Destroy(gameObject);
  }
}
