/*
 * Registers player UI with team lists and tracking lists, and removes it again, through a single
 * instance set in Awake. Spawning adds the player to Gameplay.teams at its team index and then
 * refreshes its displayed info. Removal deletes the player from that team and destroys both UI
 * objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSpawnerUI : MonoBehaviour {

    public static PlayerSpawnerUI instance;

    [SerializeField] AdminMenuSpawner adminSpawner;
    [SerializeField] GameMenuSpawner gameMenuSpawner;

    public List<PlayerUI> allPlayersUI;
    public List<PlayerUIAdmin> allPlayersUIAdmin;

    private void Awake() {
        if (instance != null) {
            Destroy(instance);
        }
        instance = this;
    }

    public void SpawnPlayerUI(Player player) {
        Gameplay.teams[player.team].AddPlayer(player);
        allPlayersUI.Add(player.playerUI);
        allPlayersUIAdmin.Add(player.playerUIAdmin);
        player.OnPlayerInfoUpdate();
    }

    public void RemovePlayerUI(Player player) {
        Gameplay.teams[player.team].DeletePlayer(player);
        // Destroy runs before list removal, but both steps use the same references, so the list
        // entries are still found.
        GameObject.Destroy(player?.playerUI?.gameObject);
        allPlayersUI.Remove(player?.playerUI);
        GameObject.Destroy(player?.playerUIAdmin?.gameObject);
        allPlayersUIAdmin.Remove(player?.playerUIAdmin);
    }

    public void SpawnPlayersUI(List<Player> players) {
        foreach (Player player in players) {
            SpawnPlayerUI(player);
        }
    }

    public static PlayerUI CreatePlayerUI(Player player) {
        PlayerUI playerUI = new PlayerUI() {
            player = player
        };
        // The player and its PlayerUI reference each other after this assignment.
        player.playerUI = playerUI;
        return playerUI;
    }

    public static PlayerUIAdmin CreatePlayerUIAdmin(PlayerUI playerUI) {

        return null;

    }
}
