using UnityEngine;

/// <summary>
/// Club menu: shows either the login and registration container or the club container with the
/// player and team lists.
/// </summary>
public class ForumMenu : MonoBehaviour
{
    /// <summary>
    /// Singleton
    /// </summary>
    public static ForumMenu instance;

    [SerializeField]
    private CanvasGroup registrationContainer;
    [SerializeField]
    private CanvasGroup clubContainer;

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(instance);
        }
        instance = this;
    }

    private void Start()
    {
        // A saved login is retried at start; until its reply arrives the form is shown.
        if (ForumClub.isLogin)
        {
            ShowClubContainer();
        }
        else
        {
            ShowRegistrationContainer();
        }
    }

    public void ShowRegistrationContainer()
    {
        clubContainer.AlphaAndRaycastAndInteractiveToggle(false);
        registrationContainer.AlphaAndRaycastAndInteractiveToggle(true);
    }

    public void ShowClubContainer()
    {
        registrationContainer.AlphaAndRaycastAndInteractiveToggle(false);
        clubContainer.AlphaAndRaycastAndInteractiveToggle(true);
    }
}
