/*
 * Unless the TouchController is disabled, sends message to receiver after pause seconds and clears
 * the shared executing-button lock at once.
 */
using UnityEngine;

public class UISendMessageOnClick : UIBaseButton
{
	public GameObject receiver;
	public string message;
	public float pause;
	
	public override void ExecuteButtonAction()
	{
		if (touchController != null && !touchController.enabled)
		{
			return;
		}
		
		Utility.PerformAction(this, pause, (() => receiver.SendMessage(message, gameObject, SendMessageOptions.DontRequireReceiver)));
		ButtonActionComplete();
	}
}
