/*
 * Holds a serialized GameMenuSpawner reference alongside an int field named lastTeamCheck.
 */
using UnityEngine;
using UnityEngine.UI;

public class LadderPositionGameMenu : MonoBehaviour {

    [SerializeField] private GameMenuSpawner playerSpawnerUI;

    private int lastTeamCheck;
    private void CheckLadderPosition() {
        
    }
}
