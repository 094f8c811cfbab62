/*
 * Shows itself on Open. Confirmed or Cancelled runs the matching subscribers and then hides it.
 * Both delegates start as empty lambdas, so invoking them with no subscribers never meets a null
 * delegate.
 */
using UnityEngine;
using System;

public class ConfirmationDialogue : MonoBehaviour
{
	private Action confirmation = new Action(() =>{});
	public event Action ConfirmationEvent
	{
		add{confirmation += value;}
		remove{confirmation -= value;}
	}
	
	private Action cancelled = new Action(() =>{});
	public event Action CancelledEvent
	{
		add{cancelled += value;}
		remove{cancelled -= value;}
	}
	
	
    public void Open()
	{
		gameObject.SetActive(true);
	}
	
	public void Confirmed()
	{
		confirmation();
		gameObject.SetActive(false);
	}
	
	public void Cancelled()
	{
		cancelled();
		gameObject.SetActive(false);
	}
}
