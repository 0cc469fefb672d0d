/*
 * Exposes the inspector-assigned game team menu panels through a read-only property.
 */
using UnityEngine;

public class GameMenuSpawner : MonoBehaviour {
    [SerializeField] GameTeamMenuUI[] teams;

    public GameTeamMenuUI[] Teams {
        get {
            return teams;
        }
    }
}
