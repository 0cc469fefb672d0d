/*
 * Shows and hides one loading panel through a scene-wide static instance. The panel can be toggled
 * on demand, or shown for a fixed number of seconds by a coroutine that turns it off afterwards. A
 * stop button hides it at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadingPanelManager : MonoBehaviour
{
    public static LoadingPanelManager instance;

    [SerializeField] GameObject loadingPanel;
    [SerializeField] Button StopLoading;

    private void Awake()
    {
        if(instance == null)
        {
            instance = this;  
        }

        // The listener goes through the static instance, so a second manager's stop button would
        // hide the first manager's panel.
        StopLoading.onClick.AddListener(() => instance.Toggle(false));
    }

    public void Toggle(bool isActive)
    {
        loadingPanel.SetActive(isActive);
    }

    public bool isActive() {
        if (loadingPanel.active)
            return true;
        else
            return false;
    }

    public void ToggleForSeconds(float seconds) {
        StartCoroutine(WaitAndToggle(seconds));
    }

    IEnumerator WaitAndToggle(float seconds, System.Action callback = null) {
        Toggle(true);
        yield return new WaitForSeconds(seconds);
        Toggle(false);
        
        callback?.Invoke();
    }
}
