/*
 * Models one team of players and announces membership, name and avatar changes through delegate
 * callbacks that UI code subscribes to. Moving a player goes through PlayerSwitchTo, which removes
 * the player from every team in Gameplay.teams, writes the team index to the player's headband and
 * adds the player to the target team. ChangeTeam first asks Handler to set the team on the device,
 * and updates the model only after the reply, re-applying the current team when that fails. The
 * nested statistic class holds the same list object the team fills, so its figures follow
 * membership changes made through that list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Team {

    public delegate void OnPlayerUpdate(Player player);
    public delegate void OnTeamUpdate();

    public OnTeamUpdate onNameUpdate;
    public static OnTeamUpdate onPlayersSwitch;
    public OnTeamUpdate onAvatarUpdate;
    /// <summary>
    /// onPlayersSwitch and onTeamCountChanged are static and fired by every team.
    /// onTeamCountChanged fires when a team gains its first player or is left empty.
    /// </summary>
    public static Action onTeamCountChanged;

    public OnPlayerUpdate onPlayerAdd;
    public OnPlayerUpdate onPlayerDelete;
    public Action onPlayersChanged;

    public OnPlayerUpdate onPlayerSwitchedFrom;
    public OnPlayerUpdate onPlayerSwitchedTo;

    public int Index { get; private set; }

    public Color32 teamColor = new Color32();

    public Team_AdvancedStatistic advancedStatistic;

    public List<Player> players = new List<Player>();

    private Texture _avatar;
    public Texture avatar
    {
        get => _avatar;
        set
        {
            _avatar = value;
            onAvatarUpdate?.Invoke();
        }
    }

    private string _name;
    public string name
    {
        get => _name;
        set
        {
            _name = value;
            onNameUpdate?.Invoke();
        }
    }

    /// <summary>
    /// index picks entries from the static colour table and the default avatar table, so it must be
    /// a valid position in both. The avatar setter fires onAvatarUpdate here, before any view can
    /// have subscribed.
    /// </summary>
    public Team(int index) {
        players = new List<Player>();
        Index = index;

        teamColor = SpawnerSettings.TEAM_COLORS_STATIC[index];
        avatar = SpawnerSettings.GetDefaultAvatarTeam(index);

        // "Дополнительная" статистика команды
        advancedStatistic = new Team_AdvancedStatistic(players, index);
    }

    public bool havePlayers => players.Count > 0;

    /// <summary>
    /// Переключение игрока в команду team (номер команды)
    /// </summary>
    public static void PlayerSwitchTo(Player player, int team) {
        // Any index of 4 or more returns without a change, so moves are limited to the first four
        // teams.
        if (team >= 4) {
            return;
        }

        // Removing the player from every team, the target included, leaves it only in the target's
        // list afterwards, whatever team it came from.
        foreach (var t in Gameplay.teams) {
            t.SwitchedFrom(player);
        }

        player.headband.team = (byte)team;

        Gameplay.teams[team].SwitchedTo(player);

        onPlayersSwitch?.Invoke();

        player.onTeamUpdate?.Invoke();

        player.playerUIAdmin.ShowInfo(true);
    }

    /// <summary>
    /// Добавляет игрока к команде
    /// </summary>
    /// <param name="player"></param>
    public void AddPlayer(Player player) {
        bool needToSetActive = false;

        // An empty list before adding means this call makes the team non-empty, which is when
        // onTeamCountChanged fires. Contains stops a duplicate entry, but the callbacks still fire
        // for a player already listed.
        if (players.Count == 0) {
            needToSetActive = true;
        }

        if (players.Contains(player) == false) {
            players.Add(player);
        }

        onPlayerAdd?.Invoke(player);
        onPlayersSwitch?.Invoke();
        onPlayersChanged?.Invoke();

        if (needToSetActive) {
            onTeamCountChanged?.Invoke();
        }
    }

    /// <summary>
    /// Удаляет игрока из команды
    /// </summary>
    /// <param name="player"></param>
    public void DeletePlayer(Player player) {
        // Remove simply returns false for a player not in the list, yet every callback below still
        // fires. onTeamCountChanged fires whenever the list ends up empty, even if it was empty
        // before.
        players.Remove(player);

        onPlayerDelete?.Invoke(player);
        onPlayersSwitch?.Invoke();
        onPlayersChanged?.Invoke();

        if (players.Count == 0) {
            onTeamCountChanged?.Invoke();
        }
    }

    /// <summary>
    /// Убирает игрока из команды
    /// </summary>
    /// <param name="player"></param>
    private void SwitchedFrom(Player player) {
        // Because PlayerSwitchTo calls this on every team, onPlayerSwitchedFrom fires for teams
        // that never held the player, and an already empty team fires onTeamCountChanged again.
        players.Remove(player);

        onPlayerSwitchedFrom?.Invoke(player);
        onPlayersChanged?.Invoke();

        if (players.Count == 0) {
            onTeamCountChanged?.Invoke();
        }
    }

    /// <summary>
    /// Добавляет игрока к команде
    /// </summary>
    /// <param name="player"></param>
    private void SwitchedTo(Player player) {
        bool needToSetActive = false;

        if (players.Count == 0) {
            needToSetActive = true;
        }

        if (players.Contains(player) == false) {
            players.Add(player);
        }

        onPlayerSwitchedTo?.Invoke(player);
        onPlayersSwitch?.Invoke();
        player.onTeamUpdate?.Invoke();
        onPlayersChanged?.Invoke();

        if (needToSetActive) {
            onTeamCountChanged?.Invoke();
        }
    }

    /// <summary>
    /// Смена команды игрока
    /// </summary>
    /// <param name="player">Игрок</param>
    /// <param name="teamID">Номер команды</param>
    static void SwitchTeam(Player player, int teamID) {
        // Adds the player to the team given by its own team value and refreshes the headband and
        // admin display, without removing it from any other list.
        Gameplay.teams[player.team].SwitchedTo(player);
        player.headband.OnHeadbandUpdate();
        player.onTeamUpdate?.Invoke();
        player.playerUIAdmin.ShowInfo(true);
    }

    /// <summary>
    /// Public btn function change team
    /// </summary>
    public static void ChangeTeam(Player player, int teamID, Action<Base> callback = null) {
        // The model changes only after the Handler replies. OK moves the player to teamID, Fail
        // asks for the headband configuration, and any other reply re-applies the player's current
        // team. The callback receives the reply that decided the outcome, which on Fail is the
        // configuration reply.
        Handler.instance.SetTeam(player.headband, teamID, (Base msg) => {
            if (msg == Base.OK) {
                PlayerSwitchTo(player, teamID);
                player.headband.OnHeadbandUpdate();
                callback?.Invoke(msg);
            }
            else if (msg == Base.Fail) {
                Debug.Log(msg);
                Handler.instance.GetHeadBandConf(player.headband, (Base msgg) => {
                    Debug.Log(msgg);
                    if (msgg != Base.OK) {
                        // If the configuration read returns OK, the model is left as it is and
                        // only the display below is refreshed.
                        PlayerSwitchTo(player, player.team); // just reconfigure player
                    }

                    player.headband.OnHeadbandUpdate();
                    player.onTeamUpdate?.Invoke();
                    player.playerUIAdmin.ShowInfo(true);
                    callback?.Invoke(msgg);
                });
            } else {
                PlayerSwitchTo(player, player.team); // just reconfigure player
                player.headband.OnHeadbandUpdate();
                player.onTeamUpdate?.Invoke();
                player.playerUIAdmin.ShowInfo(true);
                callback?.Invoke(msg);
            }
        });
    }

    /// <summary>
    /// Counts the teams that have at least one player, not the length of Gameplay.teams. For
    /// example, four teams with players in two of them give 2.
    /// </summary>
    public static int GetTeamsCount() {
        int length = 0;

        foreach (Team t in Gameplay.teams) {
            if (t.havePlayers)
                length++;
        }

        return length;
    }

    public class Team_AdvancedStatistic {

        List<Player> players;
        int index;

        public Team_AdvancedStatistic(List<Player> players, int index) {
            this.players = players;
            this.index = index;
        }

        /// <summary>
        /// A player counts as out only when isDead and isLastLife are both true. An empty team
        /// reports true.
        /// </summary>
        public bool IsAllDead {
            get {
                for (int i = 0; i < players.Count; i++) {
                    if (players[i].isDead == false || players[i].isLastLife == false)
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// An empty team also reports true here.
        /// </summary>
        public bool IsAllZombies {
            get {
                for (int i = 0; i < players.Count; i++) {
                    if (players[i].scenarioStatistic.zombie_mode_shouldBeZombie == false) {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Needs a player that is not out by the IsAllDead test and is still in the game; an empty
        /// team gives false.
        /// </summary>
        public bool HaveAlive {
            get {
                for (int i = 0; i < players.Count; i++) {
                    if (players[i].isDead == false || players[i].isLastLife == false) {
                        if (players[i].isInGame) {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        public int TeamScoreRound {
            get {
                int returned = 0;
                foreach (Player t in players) {
                    returned += t.advancedStatistic.scoreForRound;
                }

                return returned;
            }
        }

        public int KillsForRound {
            get {
                int returned = 0;
                foreach (var t in players) {
                    returned += t.advancedStatistic.victimsRound.Count;
                }

                return returned;
            }
        }

        /// <summary>
        /// Returns -1 when the team has no VIP, which keeps that case apart from 0, where every VIP
        /// is down. A VIP counts while health or lives is non-zero. Example: two VIPs, one with 0
        /// health and 0 lives and one with 30 health, give 1.
        /// </summary>
        public int AliveVIP {
            get {
                var count = 0;
                var badge = false;
                for (var i = 0; i < players.Count; i++) {
                    if (players[i].profile.VIP) {
                        badge = true;
                        if (players[i].info.currentHealth != 0 || players[i].info.currentLife != 0)
                            count++;
                    }
                }

                if (!badge)
                    return -1;

                return count;
            }
        }

        /// <summary>
        /// Sends StopRound for each player and invokes callback once, after the last reply arrives,
        /// counting replies whatever their result. With no players it returns without calling
        /// callback.
        /// </summary>
        public void StopAll(Action callback) {
            if (players.Count == 0) {
                return;
            }

            var playersCount = players.Count;
            var playersComplete = 0;

            for (int i = 0; i < playersCount; i++) {
                Handler.instance.StopRound(players[i], (Base msg) => {
                    playersComplete++;
                    if (playersComplete == playersCount) {
                        callback?.Invoke();
                    }
                });
            }
        }
    }
}
