using UnityEngine;

/// <summary>
/// A size style of the game-view player cards: a card takes this object's scale.
/// </summary>
public class StyleStatistic : MonoBehaviour
{
}
