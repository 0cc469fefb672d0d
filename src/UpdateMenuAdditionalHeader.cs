/*
 * Header for the additional update menu: Set hides every header variant, then shows the
 * control-point one.
 */
using UnityEngine;

public class UpdateMenuAdditionalHeader : MonoBehaviour
{
    [SerializeField] GameObject headerCP = null;

    void HideAll()
    {
        headerCP.SetActive(false);
    }

    public void Set(ControlPoint point)
    {
        HideAll();
        headerCP.SetActive(true);
    }
}
