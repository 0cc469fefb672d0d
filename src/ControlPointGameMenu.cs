/*
 * Control point panel: Init tags the panel type, initializes the embedded ControlPointUI with the
 * point, shows the point's name and follows name changes. OnDestroy unsubscribes through the same
 * pointUI.currentPoint path.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ControlPointGameMenu : AdditionalGameMenuElement
{
    public ControlPointUI pointUI;
    [SerializeField]
    private Text cpName;

    private void AddListeners()
    {
        pointUI.currentPoint.controlPoint.onNameChanged += UpdateName;
    }

    private void RemoveListeners()
    {
        pointUI.currentPoint.controlPoint.onNameChanged -= UpdateName;
    }

    private void UpdateName()
    {
        cpName.text = $"{pointUI.currentPoint.controlPoint.Name}";
    }


    public void Init(ControlPointGame point)
    {
        type = type_of_gameMenuElement.controlPoint;
        // This call must come first, because UpdateName and AddListeners both read
        // pointUI.currentPoint, which it sets.
        pointUI.Init(point);
        UpdateName();
        AddListeners();
    }


    private void OnDestroy()
    {
        RemoveListeners();
    }
}
