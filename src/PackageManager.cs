/*
 * Starts and stops rounds through the handler, then queues each started player for a weapon check.
 * StartGame waits for the start response and a status poll before reporting "ok".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PackageManager : MonoBehaviour {

    public static PackageManager instance;

    [SerializeField] PackageDistribution packageDistribution;
    [SerializeField] PackageLoader packageLoader;
    [SerializeField] Handler handler;

    List<Player> _playerToStat = null;

    /// <summary>
    /// Reads come from Gameplay.playersList; the setter stores into _playerToStat, which the getter
    /// does not read.
    /// </summary>
    public static List<Player> playerToStat {
        get {
            return Gameplay.playersList;
        }
        set {
            instance._playerToStat = value;
        }
    }

    private void Awake() {
        if (instance != null) {
            Destroy(instance);
        }
        instance = this;
    }

    #region start / Stop
    public void StartGame(Action<string> callback) {
        var players = playerToStat;
        // The response message is ignored, and the status check runs regardless. The callback
        // receives "ok" before players are queued, so the queue is still empty inside it.
        handler.StartGameAll((Base msg) => {
            CheckStatusAll(players, () => {
                callback.Invoke("ok");
                foreach (var player in players) {
                    playersToCheckWeapons.Enqueue(player);
                    Debug.Log($"Player {player.UID.ToString("X")}, have status - {player.headband.status}");
                }
            });
        });
    }
    public void StopGame() {
        handler.StopRoundAll();
    }

    private void CheckStatusAll(List<Player> players, Action callback) {
        handler.GetStatus(players, () => {
            callback?.Invoke();
        });
    }
    public Queue<Player> playersToCheckWeapons = new Queue<Player>();
    #endregion
}
