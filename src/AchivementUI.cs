using UnityEngine;

/// <summary>
/// The badge of one achievement, shown on the final player cards.
/// </summary>
public class AchivementUI : MonoBehaviour
{
    public AchiveType type;
}
