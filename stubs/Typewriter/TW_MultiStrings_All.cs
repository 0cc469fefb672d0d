// Stand-in for a typewriter text effect script: writes its text into the Text on the same object one character at a time.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TW_MultiStrings_All : MonoBehaviour
{
    /// <summary>The text to write.</summary>
    public string ORIGINAL_TEXT = "";

    /// <summary>Seconds between two characters.</summary>
    public float TimeToWriteSymbol = 0.05f;

    private Coroutine writing;

    /// <summary>Clears the Text and writes ORIGINAL_TEXT into it from the start, one character each TimeToWriteSymbol seconds.</summary>
    public void StartTypewriter()
    {
        if (writing != null)
        {
            StopCoroutine(writing);
        }
        writing = StartCoroutine(Write());
    }

    private IEnumerator Write()
    {
        Text target = GetComponent<Text>();
        if (target == null)
        {
            yield break;
        }
        string full = ORIGINAL_TEXT ?? "";
        target.text = "";
        for (int i = 1; i <= full.Length; i++)
        {
            yield return new WaitForSeconds(TimeToWriteSymbol);
            target.text = full.Substring(0, i);
        }
        writing = null;
    }
}
