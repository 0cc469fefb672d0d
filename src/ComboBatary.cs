using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of battery animations that fill and restart together while something loads.
/// </summary>
public class ComboBatary : MonoBehaviour
{
    [SerializeField] private List<BataryAnimation> bataries = new List<BataryAnimation>();

    [SerializeField] private float stepTime = 0.1f;

    /// <summary>
    /// Starts every battery that is shown. A running cycle is stopped first, so starting twice
    /// leaves one cycle per battery.
    /// </summary>
    public void StartAnimations()
    {
        foreach (BataryAnimation batary in bataries)
        {
            if (batary == null || !batary.gameObject.activeInHierarchy)
            {
                continue;
            }
            batary.StopCycle();
            batary.CycleFilling(stepTime);
        }
    }

    public void StopAnimations()
    {
        foreach (BataryAnimation batary in bataries)
        {
            if (batary == null)
            {
                continue;
            }
            batary.StopCycle();
        }
    }
}
