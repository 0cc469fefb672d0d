using UnityEngine;

/// <summary>
/// Shows and hides the game view. The view starts hidden.
/// </summary>
public class GameMenuShower : MonoBehaviour
{
    [SerializeField] private CanvasGroup gameMenu;

    public bool isActive { get; private set; }

    private void Start()
    {
        gameMenu.AlphaAndRaycastAndInteractiveToggle(isActive);
    }

    public void Toggle()
    {
        isActive = !isActive;
        gameMenu.AlphaAndRaycastAndInteractiveToggle(isActive);
    }
}
