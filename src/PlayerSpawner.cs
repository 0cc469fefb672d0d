/*
 * Builds Player objects from headbands. Limits come from the band, the profile ID from the band's
 * admin ID, the avatar from the round-robin default list, and the name from the random name pool
 * or a numbered default.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSpawner : MonoBehaviour {
    static int IDCounter = 1;
    static int GetNewID() {
        return IDCounter++;
    }

    public static Player CreatePlayer(HeadBand band) {
        var player = new Player();
        player.info = new Information() {
            maxHealth = band.health,
            maxArmor = band.armor,
            maxLife = band.life
        };
        player.headband = band;
        player.profile = new Profile() {
            id = player.headband.admin_id,
            avatar = SpawnerSettings.GetDefaultAvatar()
        };

        // With randomization off, the name is built from the ID, so ID 7 gives "Player 7".
        if (DefaultGameNames.ShouldRandomizeName) {
            player.profile.name = DefaultGameNames.GetName();
        } else {
            player.profile.name = $"Player {player.profile.id}";
        }

        var playerStat = new PlayerStat();
        player.statistic = playerStat;
        player.advancedStatistic = new AdvancedStatistictPlayer();
        player.statsCheck = new StatsCheck();
        player.scenarioStatistic = new SpecialScenarioStatistic();

        return player;
    }

    /// <summary>
    /// Players are returned in the same order as the bands.
    /// </summary>
    public static List<Player> CreatePlayers(List<HeadBand> bands) {
        var players = new List<Player>();
        foreach (var item in bands) {
            players.Add(CreatePlayer(item));
        }
        return players;
    }
}
