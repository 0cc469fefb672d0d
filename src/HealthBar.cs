using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar filled by the share of a current value in its maximum.
/// </summary>
public class HealthBar : MonoBehaviour
{
    [SerializeField] private Image fill;

    public void Set(int current, int max)
    {
        fill.fillAmount = max > 0 ? Mathf.Clamp01((float)current / max) : 0f;
    }
}
