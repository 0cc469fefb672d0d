/*
 * Panel showing a firmware comment. Show turns literal backslash-n pairs in the text into line
 * breaks, Hide closes it without notice, and HideExit closes it and raises onHide.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateMenuFirmwareInfo : MonoBehaviour
{
    [SerializeField] GameObject GO = null;
    [SerializeField] Text textContainer = null;

    public System.Action onHide;

    public void Show(string text)
    {
        GO.SetActive(true);
        string t = text.Replace("\\n", "\n");
        textContainer.text = t;
    }

    public void Hide()
    {
        GO.SetActive(false);
    }

    public void HideExit()
    {
        GO.SetActive(false);
        onHide?.Invoke();
    }
}
