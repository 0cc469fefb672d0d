/*
 * Holds serialized references to a background image and a name text, with no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContextMenuPlayerDRADELOR_Player : MonoBehaviour
{
    [SerializeField]
    private Image background;

    [SerializeField]
    private Text playerName;
}
