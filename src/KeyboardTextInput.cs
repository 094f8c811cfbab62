/*
 * Drives the touch-screen keyboard. Update polls the open keyboard, keeps only letters, cuts the
 * text to maxInputStringLength and mirrors it in currentEnteredText. When the keyboard reports
 * done or cancelled, CloseKeyboard releases it and raises KeyboardClosedEvent with the final text,
 * or with an empty string on cancel.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Text;

public class KeyboardTextInput : MonoBehaviour
{
	public Action<string> KeyboardClosedEvent;

	[HideInInspector]
	public string currentEnteredText = string.Empty;
	
	public int maxInputStringLength = Int32.MaxValue;
	
	protected TouchScreenKeyboard keyboard;
	protected bool keyboardActive;
	/// <summary>
	/// Last text seen by Update; only a text that differs from it is filtered and processed, so
	/// each change is handled once.
	/// </summary>
	private string previousString;
	
	public bool KeyboardActive
	{
		get
		{
			return keyboard != null && keyboard.active;
		}
	}

	public virtual void Update()
	{
		if (keyboardActive && keyboard != null && keyboard.text != null)
		{
			if (keyboard.text != previousString)
			{
				keyboard.text = FilterCharacters(keyboard.text);
				UpdateWithInput(keyboard.text);
				previousString = keyboard.text;
			}
			else if (Input.GetKeyDown("backspace") && keyboard.text.Equals(previousString))
			{
				// Backspace with unchanged text removes the last character by hand; an empty text
				// stays empty because a length of 0 gives Substring(0, 0).
				keyboard.text = UpdateWithInput(keyboard.text.Substring(0, keyboard.text.Length == 0 ? 0 : keyboard.text.Length - 1));
			}

			if (keyboard.done || keyboard.wasCanceled)
			{
				CloseKeyboard();
			}
		}
	}
	
	/// <summary>
	/// Opens the keyboard.
	/// </summary>
	/// <param name='defaultText'>
	/// Default text.
	/// </param>
	public void OpenKeyboard(string defaultText = "")
	{
		currentEnteredText = defaultText;
		
		keyboardActive = true;
		TouchScreenKeyboard.hideInput = true;
		keyboard = TouchScreenKeyboard.Open(defaultText, TouchScreenKeyboardType.Default, false);
	}
	
	public void CloseKeyboard()
	{
		if (keyboardActive)
		{
			// Cleared first, so a later call returns without raising the event again.
			keyboardActive = false;

			if (keyboard == null)
			{
				CompleteWithInput(string.Empty);
				return;
			}

			if (keyboard.wasCanceled)
			{
				keyboard = null;
				CompleteWithInput(string.Empty);
				return;
			}

			string keyboardText = keyboard.text;
			keyboard.active = false;
			keyboard = null;
			
			if (string.IsNullOrEmpty(keyboardText))
			{
				CompleteWithInput(string.Empty);
			}
			else
			{
				CompleteWithInput(keyboardText);
			}
		}
	}
	
	public void ClearKeyboardText()
	{
		if (keyboard != null)
		{
			keyboard.text = string.Empty;
		}
	}
	
	private string UpdateWithInput(string inputText)
	{
		// Truncation also writes back to keyboard.text; for example, with a limit of 5, "abcdefg"
		// becomes "abcde".
		if (inputText.Length > maxInputStringLength)
		{
			inputText = inputText.Substring(0, maxInputStringLength);
			keyboard.text = inputText;
		}
		
		if (string.IsNullOrEmpty(inputText))
		{
			currentEnteredText = string.Empty;
		}
		else
		{
			currentEnteredText = FilterCharacters(inputText);
		}

		return inputText;
	}
	
	private string FilterCharacters(string inputText)
	{
		// only letters are kept
		StringBuilder filtered = new StringBuilder();
		
		foreach (char character in inputText)
		{
			if (char.IsLetter(character))
			{
				filtered.Append(character);
			}
		}
		
		return filtered.ToString();
	}
		
	private void CompleteWithInput(string inputText)
	{
		// The text is trimmed and then filtered again, so the event receives letters only: " ab1c
		// " becomes "abc".
		inputText = FilterCharacters(UpdateWithInput(inputText).Trim());
		
		if (KeyboardClosedEvent != null)
		{
			KeyboardClosedEvent(inputText);
		}
	}
}
