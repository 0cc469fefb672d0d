/*
 * Holds the inspector-assigned team admin panels, returns them as one array, and tells every panel
 * to initialise its droppable list.
 */
using UnityEngine;

public class AdminMenuSpawner : MonoBehaviour {
    [SerializeField] TeamAdminUI[] teams = null;

    public TeamAdminUI[] GetTeams() {
        return teams;
    }

    public void InitializeDropableLists() {
        foreach (var item in teams) {
            item.InitializeDropableList();
        }
    }
}
