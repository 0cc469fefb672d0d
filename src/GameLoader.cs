/*
 * Applies a saved Game to the live session. The static LoadGame hands off to the instance set in
 * Awake, which records the game on GameCycle. It then copies each saved player onto the Player
 * with the same admin id and puts the non-empty ones in their saved team. Nothing happens while
 * the game is in Play.
 */
using UnityEngine;

public class GameLoader : MonoBehaviour {

    public static GameLoader instance;

    [SerializeField] private GameCycle gameCycle;
    [SerializeField] private Gameplay gameplay;

    private void Awake() {
        if (instance != null) {
            Destroy(instance);
        }
        instance = this;
    }

    public static void LoadGame(Game game) {
        instance.LoadGame_(game);
    }
    public void LoadGame_(Game game) {
        if (game == null) { return; }
        if (GameCycle.gameState == GameState.Play) { return; }

        gameCycle.currentGame = game;

        AddPlayers(game);
    }

    private void AddPlayers(Game game) {
        foreach (Player_Game player in game.gamePlayers.players) {
            AddGamePlayer(player);
        }
    
    }
    
    private void AddGamePlayer(Player_Game playerGame) {
        // The saved id is cast to a byte to look up the matching admin id; a saved player with no
        // matching Player is skipped without error.
        Player player = Gameplay.GetPlayerByAdminID((byte)playerGame.id);
        if (player != null) {
            player.SetPlayer_game(playerGame);
            // An empty player still gets its saved data but is kept out of team assignment.
            if (!player.IsEmptyPlayer) {

                // Adding player to team
                Team.ChangeTeam(player, playerGame.team, null);
            }
        }
    }

    private void AddPlayer(Player player) {
        Player targetPlayer = Gameplay.GetPlayerByAdminID(player.id);
        if (targetPlayer != null) {
            targetPlayer.SetNewPlayer(player);
            if (!targetPlayer.IsEmptyPlayer) {

                // Adding player to team
                Team.ChangeTeam(targetPlayer, player.team, null);
            }
        } else {
            gameplay.PutPlayerToGame(CreateEmptyBand(player));
            AddPlayer(player);
        }
    }

    private HeadBand CreateEmptyBand(Player player) {
        HeadBand headBand = new HeadBand {
            id = (byte)player.profile.id,
        };
        headBand.admin_id = headBand.id;
        headBand.health = (byte)player.info.maxHealth;
        headBand.armor = (byte)player.info.maxArmor;
        headBand.life = (byte)player.info.maxLife;
        headBand.team = player.fake_team;
        return headBand;
    }

}
