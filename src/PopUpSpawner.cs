using UnityEngine;

/// <summary>
/// The place where game popups are shown: each popup is a child of this object.
/// </summary>
public class PopUpSpawner : MonoBehaviour
{
    /// <summary>
    /// Removes every popup shown here.
    /// </summary>
    public void HidePopUp()
    {
        transform.DestroyAllChildren();
    }
}
