/*
 * Shows and hides the device configuration panels, which are CanvasGroups switched through
 * AlphaAndRaycastAndInteractiveToggle. Both Show methods call HideAll first, so each leaves only
 * its own panels visible. Other classes reach it through the static instance set in Awake.
 */
using UnityEngine;

public class ConfigurationMenuSwitcher : MonoBehaviour
{
    public static ConfigurationMenuSwitcher instance;
    [SerializeField] private CanvasGroup HeadbandSettings;
    [SerializeField] private CanvasGroup TaggerSettings;
    [SerializeField] private CanvasGroup connectionList;
    [SerializeField] private GameObject ArrowSwither;
    [SerializeField] private HeaderHeadband headerHeadband;


    private void Awake()
    {
        // A later instance destroys the previous component and becomes the static reference.
        if (instance != null)
        {
            Destroy(instance);
        }
        instance = this;
    }

    void Start()
    {
        StartHide();
    }



    public void RadiobaseDisconnect()
    {
        HideAll();
    }


    private void StartHide()
    {
        HideAll();
    }

    /// <summary>
    /// Also hides the headband header, which only ShowHeadbandConfiguration shows again.
    /// </summary>
    public void HideAll()
    {
        headerHeadband.Hide();
        HeadbandSettings.AlphaAndRaycastAndInteractiveToggle(false);
        TaggerSettings.AlphaAndRaycastAndInteractiveToggle(false);
        connectionList.AlphaAndRaycastAndInteractiveToggle(false);

    }


    public void ShowHeadbandConfiguration()
    {
        HideAll();
        HeadbandSettings.AlphaAndRaycastAndInteractiveToggle(true);
        connectionList.AlphaAndRaycastAndInteractiveToggle(true);
        headerHeadband.Show();
    }


    /// <summary>
    /// Unlike the headband view, no header is shown here.
    /// </summary>
    public void ShowTaggerConfiguration()
    {
        HideAll();
        TaggerSettings.AlphaAndRaycastAndInteractiveToggle(true);
        connectionList.AlphaAndRaycastAndInteractiveToggle(true);
    }

    /// <summary>
    /// Hides only the tagger panel; the connection list and header stay as they were.
    /// </summary>
    public void HideTaggerConfiguration()
    {
        TaggerSettings.AlphaAndRaycastAndInteractiveToggle(false);
    }


    public void HideHeadBandConfiguration()
    {

        HideAll();
    }
}
