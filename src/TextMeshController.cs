/*
 * Spreads a string across a fixed row of TextMesh objects, one character each, and scales them to
 * textScale on Awake.
 */
using UnityEngine;

public class TextMeshController : MonoBehaviour
{
    public TextMesh[] characters;

    private string text;
    private int length;

    public Vector3 textScale = Vector3.one;

    public string Text
    {
        get { return text; }
        set
        {
            Clear();
            // Characters beyond the number of slots are dropped: with 4 slots, "HELLO" shows and
            // stores "HELL". Slots past a shorter value get the default char '\0' as their text.
            int minLength = characters.Length;

            if (value.Length < minLength)
                minLength = value.Length;

            char[] textChars = new char[characters.Length];
            for (int i = 0; i < characters.Length; i++)
            {
                if (i < minLength)
                    textChars[i] = value[i];
                characters[i].text = textChars[i] + string.Empty;
            }
            text = new string(textChars, 0, minLength);
        }
    }

    public int Length
    {
        get { return length; }
    }

    protected void Awake()
    {
        length = characters.Length;

        for (int i = 0; i < characters.Length; i++)
            characters[i].gameObject.transform.localScale = textScale;
    }

    public void Clear()
    {
        for (int i = 0; i < characters.Length; i++)
        {
            text = string.Empty;
            characters[i].text = string.Empty;
        }
    }
}
