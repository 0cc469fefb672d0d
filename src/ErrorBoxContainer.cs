using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the open error windows as its children, with a backdrop shown behind them while any is
/// open.
/// </summary>
public class ErrorBoxContainer : MonoBehaviour
{
    [SerializeField] private ErrorBox errorBoxPrefab;

    [SerializeField] private GameObject background;

    private readonly List<ErrorBox> errorBoxes = new List<ErrorBox>();

    private void Start()
    {
        background.SetActive(errorBoxes.Count > 0);
    }

    /// <summary>
    /// Opens a new error window with the message.
    /// </summary>
    public void ShowError(string message)
    {
        ErrorBox errorBox = Instantiate(errorBoxPrefab, transform);
        errorBox.InitError(message);
        errorBoxes.Add(errorBox);
        background.SetActive(true);
    }

    /// <summary>
    /// Checks whether any error window is still open and hides the backdrop when none is. A window
    /// calls this as it closes; its Destroy completes only at the end of the frame, so the check is
    /// made on the next frame.
    /// </summary>
    public void IsErrorWindow()
    {
        StartCoroutine(CheckErrorWindows());
    }

    private IEnumerator CheckErrorWindows()
    {
        yield return null;
        errorBoxes.RemoveAll(errorBox => errorBox == null);
        background.SetActive(errorBoxes.Count > 0);
    }
}
