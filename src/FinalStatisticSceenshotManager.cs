/*
 * Captures each page of the final statistic menu as a texture. It first resets the menu to its
 * start position, hides the listed elements and marks the menu window as updating. It then
 * captures the screenshot area once per page, advancing until the last page. The wrapping callback
 * shows the elements again and restores the FinalStatistic window state before handing the list
 * on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class FinalStatisticSceenshotManager : MonoBehaviour
{
    [SerializeField] FinalStatisticMenu finalStatisticMenu;
    [SerializeField] string screenFolder = "ScreenShots";

    [SerializeField] RectTransform screenshotArea;
    [SerializeField] List<GameObject> elementsToHide;

    public void StartScreenshots(Action<List<Texture2D>> callback)
    {
        finalStatisticMenu.StartPosition();
        ShowElements(false);
        MenuPanelSwitcher.window = WindowOpen.Updating;
        StartCoroutine(screenshotRoutine((msg) => { ShowElements(true); MenuPanelSwitcher.window = WindowOpen.FinalStatistic; callback?.Invoke(msg); }));
    }

    private IEnumerator screenshotRoutine(Action<List<Texture2D>> callback)
    {
        string dir = Path.Combine(Application.dataPath, screenFolder);

        // Three end-of-frame waits give the reset menu and the hidden elements time to render
        // before the first capture.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
        List<Texture2D> textures = new List<Texture2D>();
        while (true)
        {
            yield return new WaitForEndOfFrame();
            var temp = screenshotArea.GetTextureOf();
            textures.Add(temp);

            // The check comes after the capture, so the list always holds at least one texture,
            // and the last page is included.
            if (finalStatisticMenu.IsCurrentLast())
            {
                break;
            }
            finalStatisticMenu.NextMenu(true);
        }
        callback?.Invoke(textures);
    }

    private void ShowElements(bool value)
    {
        foreach (var element in elementsToHide)
        {
            CanvasGroup canvasElement;
            // Elements that have a CanvasGroup are toggled through it instead of through
            // SetActive.
            if (element.TryGetComponent(out canvasElement))
            {
                canvasElement.AlphaAndRaycastAndInteractiveToggle(value);
            }
            else
            {
                element.SetActive(value);
            }
        }
        
    }


}
