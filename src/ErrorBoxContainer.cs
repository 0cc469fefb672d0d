using System.Collections;
using UnityEngine;

/// <summary>
/// Holds the open error windows as its children, with a backdrop shown behind them while any is
/// open.
/// </summary>
public class ErrorBoxContainer : MonoBehaviour
{
    [SerializeField] private GameObject background;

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
        background.SetActive(GetComponentsInChildren<ErrorBox>().Length > 0);
    }
}
