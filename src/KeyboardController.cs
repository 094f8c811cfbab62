/*
 * Wraps the base keyboard input so that text longer than maxInputStringLength is rolled back to
 * the last accepted text, which keeps Text within the limit. Each change is reported through
 * TextChangedEvent.
 */
using UnityEngine;
using System;

public class KeyboardController : KeyboardTextInput
{
    public Action<string> TextChangedEvent;

    protected string currentText = string.Empty;

    public string Text
    {
        get { return currentText; }
    }

    public override void Update()
    {
        base.Update();

        if(currentText != currentEnteredText)
        {
            // Example: with a limit of 8, a ninth character is undone, and the event still fires,
            // carrying the previous 8-character text.
            if (currentEnteredText.Length > maxInputStringLength)
            {
                currentEnteredText = currentText;
            }
            else
            {
                currentText = currentEnteredText;
            }

            if(TextChangedEvent != null)
            {
                TextChangedEvent(currentText);
            }
        }
    }

    public void Open()
    {
        currentText = string.Empty;
        currentEnteredText = string.Empty;
        OpenKeyboard(string.Empty);
    }

    public void Close()
    {
        CloseKeyboard();
    }
}
