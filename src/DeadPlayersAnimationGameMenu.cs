/*
 * Holds a last-player index that starts at -1 and has an empty Start method.
 */
using UnityEngine;

public class DeadPlayersAnimationGameMenu : MonoBehaviour
{
    private int lastPlayerIndex = -1;

    void Start()
    {
        
    }
}
