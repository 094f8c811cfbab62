/*
 * Sets a TextMesh to the localised text for stringId and fits it to maxWidth and maxHeight by
 * measuring the renderer's bounds after each change. InitText restores the text and font size
 * captured on its first call. SetText then stores the text, and UpdateFormatting wraps it word by
 * word, with CalculateLineBreaks splitting words too wide on their own. If the result is still too
 * tall, or a word had to be split while preventMidWordBreaks is on, the font shrinks and
 * formatting runs again.
 */
using UnityEngine;

public class TextMeshHelper : MonoBehaviour
{
	public bool preventMidWordBreaks;
	/// <summary>
	/// Compared with bounds.extents, which are half the rendered width and height in world units; a
	/// maxWidth of 0 turns wrapping off.
	/// </summary>
	public float maxWidth;
	public float maxHeight;
	public int resizeIncrementAmount = 2;
	public string stringId;

	[HideInInspector]
	public TextMesh textMesh;

	private string unformattedText;
	
	private bool midLineBreak = false;
	private int lineCount = 0;

	// cache font size as we'll modify it at run-time..
	private int originalFontSize = 0;
	
	private string originalText = string.Empty;

	private bool setup = false;

	public static Font polishFont = null;

	protected void Awake()
	{
		textMesh = GetComponent<TextMesh>();
	}

	protected void Start()
	{
		if(!setup)
			InitText();
	}

	public virtual void InitText(string language = "")
	{
		if(!setup)
		{
			// Captured once so later calls start from the authored size and text instead of an
			// already shrunk one.
			originalText = textMesh.text;
			originalFontSize = textMesh.fontSize;
		}		

		// If it's been set up before, set the fontsize first since we store the size and change rather than recalc it..
		textMesh.fontSize = originalFontSize;
		textMesh.text = originalText;
		
		string newText = null;

		if(!string.IsNullOrEmpty(stringId))
		{
			if(string.IsNullOrEmpty(language))
			{
				newText = LocalisationManager.GetText(stringId);
			}
			else
			{
				newText = LocalisationManager.GetText(stringId, language);
			}
		}
		else
		{
			SetText(originalText);
			return;
		}

		SetText(newText);

		setup = true;
	}

	public void SetText(string newText)
	{
		if (textMesh == null)
			textMesh = GetComponent<TextMesh>();

		// Turns the literal backslash-n sequence in localised strings into real line breaks.
		unformattedText = newText.Replace("\\n", System.Environment.NewLine);
		UpdateFormatting ();
	}

	string CalculateLineBreaks(string part)
	{
		string oldText = textMesh.text;
		textMesh.text = part;
		
		// Splits a word wider than maxWidth by growing a prefix from two characters until it
		// overflows, then backing off one. E.g. if "abcd" is the first prefix too wide in
		// "abcdef", i ends at 3, "abc" ends a line and the loop continues with "def". The mesh
		// text is restored before returning.
		if (textMesh.GetComponent<Renderer>().bounds.extents.x > maxWidth)
		{
			string currentWord = part;
			part = string.Empty;
			
			while (true)
			{
				int i = 2;
				
				for (; i <= currentWord.Length; i++)
				{
					textMesh.text = currentWord.Substring(0, i);
					
					if (textMesh.GetComponent<Renderer>().bounds.extents.x > maxWidth)
					{
						midLineBreak = true;							
						i--;
						break;
					}
				}
				
				if (i >= currentWord.Length)
				{
					part += currentWord;
					break;
				}
				
				part += currentWord.Substring(0, i) + System.Environment.NewLine;
				lineCount++;
				currentWord = currentWord.Substring(i);
			}
			
			part = part.TrimEnd();
		}

		textMesh.text = oldText;
		return part;
	}
	
	public void UpdateFormatting()
	{
		if (maxWidth == 0)
		{
			textMesh.text = unformattedText;
			return;
		}
		
		string currentString = string.Empty;
		string originalString = unformattedText;
		textMesh.text = string.Empty;
		// Words are added one at a time; a word that pushes the line past maxWidth is moved to a
		// new line.
		string[] words = originalString.Split(' ');
		
		for (int i = 0; i < words.Length; i++)
		{
			string part = CalculateLineBreaks(words[i]);

			textMesh.text += part + " ";

			if (textMesh.GetComponent<Renderer>().bounds.extents.x > maxWidth)
			{
				textMesh.text = currentString.TrimEnd() + System.Environment.NewLine + part + " ";
				lineCount++;
			}
			currentString = textMesh.text;
		}

		// The font shrinks a step at a time while the text overflows, but never to zero or below.
		if ((maxHeight > 0 && textMesh.GetComponent<Renderer>().bounds.extents.y > maxHeight || preventMidWordBreaks && midLineBreak) && textMesh.fontSize > resizeIncrementAmount)
		{
			textMesh.fontSize -= resizeIncrementAmount;
			midLineBreak = false;
			lineCount = 0;
			UpdateFormatting();
		}

		// Removes the trailing space left after the last word.
		textMesh.text = textMesh.text.Trim();
	}
}
