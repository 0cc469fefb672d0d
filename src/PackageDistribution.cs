using System.Collections.Generic;
using UnityEngine;
using EventsDRADELOR;
using UpdaterUI.ScenarioBundle;

/// <summary>
/// Turns each event packet read from the devices into the game's state: health, statistics and
/// battery of the players, the game's event record, the event feed, achievements, the special
/// modes and the scenario's ending conditions.
/// </summary>
public class PackageDistribution : MonoBehaviour
{
    /// <summary>
    /// Zombies are moved to this team.
    /// </summary>
    private const int ZOMBIE_TEAM = 3;
    /// <summary>
    /// Charge in tenths at or below which the battery counts as low, e.g. 3 for 30%.
    /// </summary>
    private const int LOW_CHARGE = 3;

    [SerializeField] private GameSettings gameSettings;
    [SerializeField] private LogSpawner logSpawner;
    [SerializeField] private PlayerAchievements playerAchievements;

    /// <summary>
    /// Team announced as the winner when the round stops; -1 announces nobody.
    /// </summary>
    private int winnerTeam = -1;
    private bool firstInfectionDone;
    /// <summary>
    /// Player whose shot started the holding of each point, for the holding score.
    /// </summary>
    private Dictionary<ControlPointGame, Player> pointHolders = new Dictionary<ControlPointGame, Player>();

    /// <summary>
    /// Used while no scenario is chosen, so every score and ending is zero or off.
    /// </summary>
    private readonly ScoreSettingsScenario noScore = new ScoreSettingsScenario();
    private readonly EndingGameSettings noEnding = new EndingGameSettings();

    private Scenario currentScenario => gameSettings.currentScenario;

    private ScoreSettingsScenario score => currentScenario?.scoreSettings ?? noScore;

    private EndingGameSettings ending => currentScenario?.endingGame ?? noEnding;

    private SpecialScenarioOptions.SpecialScenarioType scenarioType =>
        currentScenario?.specialScenarioOptions?.scenarioType ?? SpecialScenarioOptions.SpecialScenarioType.notSpecial;

    private bool isTeamGame => currentScenario?.generalSettings?.gameMode == GeneralSettingsScenario.GameMode.team;

    private bool isPlaying => GameCycle.instance != null && GameCycle.gameState == GameState.Play;

    #region MonoBehaviour
    private void Start()
    {
        GameCycle.onStartRound += OnStartRound;
        GameCycle.onStopRound += OnStopRound;
    }

    private void Update()
    {
        if (isPlaying)
        {
            CheckHoldingPoints();
        }
    }

    private void OnDestroy()
    {
        GameCycle.onStartRound -= OnStartRound;
        GameCycle.onStopRound -= OnStopRound;
    }
    #endregion

    #region Player packets
    /// <summary>
    /// Packets from a headband. Hits come in the victim's packet, with the shooter's id as the
    /// event id. Empty packets carry only the battery charge.
    /// </summary>
    public void PacketTypeSwitch(EventPacket packet, Player player)
    {
        StatisticReader.DeveloperLog(packet, player);
        if (packet.isConnectionLost)
        {
            player.statsCheck.lastConnectionLost = true;
            player.statsCheck.connectionLosts++;
            player.status = Status.CONNECTION_LOST;
            RecordEvent(packet);
            playerAchievements.AfterConnectionLost(player);
            return;
        }
        player.statsCheck.lastConnectionLost = false;

        if (packet.isEmpty)
        {
            player.statsCheck.lastEmptyPacket = true;
            SetBattery(packet, player);
            return;
        }
        player.statsCheck.lastEmptyPacket = false;

        RecordEvent(packet);

        if (packet.eventID >= 1 && packet.eventID <= 126)
        {
            OnHit(packet, player);
            player.statUpdate?.Invoke();
            return;
        }

        switch ((Events)packet.eventID)
        {
            case Events.revive:
            case Events.revive_revive_point:
            case Events.revive_autorevive:
                Revive_event revive = new Revive_event();
                revive.Create(packet);
                OnRevive(revive, player);
                break;
            case Events.health_first_aid_kit:
                First_aid_kit_event kit = new First_aid_kit_event();
                kit.Create(packet);
                SetState(player, kit);
                player.advancedStatistic.countHeal++;
                logSpawner.CreateLog(LogType.first_aid_kid, kit.timerCount, player, null, kit.value.ToString());
                break;
            case Events.health_anomaly:
                Anomaly_event anomaly = new Anomaly_event();
                anomaly.Create(packet);
                SetState(player, anomaly);
                logSpawner.CreateLog(LogType.anomaly, anomaly.timerCount, player, null, anomaly.value.ToString());
                if (anomaly.health == 0)
                {
                    OnDeath(player, null, anomaly.timerCount);
                }
                break;
            case Events.add_clips_ammobox:
                EventLog ammo = new EventLog();
                ammo.Create(packet);
                SetState(player, ammo);
                player.advancedStatistic.countAddAmmo++;
                player.advancedStatistic.countRefillClipsGame++;
                player.advancedStatistic.countRefillClipsRound++;
                break;
            case Events.reload:
                EventLog reload = new EventLog();
                reload.Create(packet);
                SetState(player, reload);
                player.statistic.reloads++;
                playerAchievements.OnReload(player, packet.value);
                break;
            case Events.granate_death:
                Granate_event granate = new Granate_event();
                granate.Create(packet);
                SetState(player, granate);
                player.advancedStatistic.countDeathsByGranate++;
                playerAchievements.AfterGranateDeath(player);
                logSpawner.CreateLog(LogType.granate_kill, granate.timerCount, player);
                OnDeath(player, null, granate.timerCount);
                break;
            case Events.radiation_damage:
                RadiationHit_event radiation = new RadiationHit_event();
                radiation.Create(packet);
                OnRadiation(radiation, player);
                break;
            case Events.player_Start:
                Status_Start_event start = new Status_Start_event();
                start.Create(packet);
                SetStatus(player, start, Status.Game);
                break;
            case Events.player_Pause:
                Status_Pause_event pause = new Status_Pause_event();
                pause.Create(packet);
                SetStatus(player, pause, Status.Pause);
                break;
            case Events.player_UnPause:
                Status_UpPause_event unPause = new Status_UpPause_event();
                unPause.Create(packet);
                SetStatus(player, unPause, Status.UnPause);
                break;
            case Events.player_Stop:
                Status_StopRound_event stop = new Status_StopRound_event();
                stop.Create(packet);
                SetStatus(player, stop, Status.Stop);
                break;
            case Events.player_End:
                Status_StopGame_event end = new Status_StopGame_event();
                end.Create(packet);
                SetStatus(player, end, Status.End);
                break;
            case Events.player_team_change:
            case Events.player_switch_team:
                Change_team_event change = new Change_team_event();
                change.Create(packet);
                OnTeamChange(change, player);
                break;
            case Events.player_take_new_tagger:
                TakeNewTagger_event take = new TakeNewTagger_event();
                take.Create(packet);
                SetState(player, take);
                player.scenarioStatistic.weapon_race_weapon_type = take.typeWeapon;
                break;
            case Events.player_disconnect_weapon:
                DropTagger_event drop = new DropTagger_event();
                drop.Create(packet);
                SetState(player, drop);
                break;
            default:
                EventLog unknown = new EventLog();
                unknown.Create(packet);
                SetState(player, unknown);
                Debug.Log($"Unknown event {packet.eventID} from player {player.id}");
                break;
        }

        player.statUpdate?.Invoke();
    }

    /// <summary>
    /// A shooter id that is no player is looked up as a control point: a base shooting back.
    /// Friendly hits (the team-kill flag or the same team) score as hits and kills on a mate and
    /// add no kill.
    /// </summary>
    private void OnHit(EventPacket packet, Player victim)
    {
        Hit_event hit = new Hit_event();
        hit.Create(packet);
        SetState(victim, hit);

        bool isKill = hit.health == 0;
        victim.statistic.injury++;

        Player killer = Gameplay.GetPlayerByID(packet.eventID);
        if (killer == null)
        {
            ControlPoint point = Gameplay.GetDeviceByID(packet.eventID) as ControlPoint;
            if (point != null)
            {
                logSpawner.CreateLogControlPoint(isKill ? LogType.base_kill_player : LogType.base_hit_player, hit.timerCount, point, victim, point.team);
            }

            if (isKill)
            {
                OnDeath(victim, null, hit.timerCount);
            }
            else
            {
                AddScore(victim, score.injury);
            }
            return;
        }

        bool isTeamHit = hit.teamKiller != 0 || killer.team == victim.team;
        killer.statistic.hits++;

        if (isKill)
        {
            logSpawner.CreateLog(LogType.kill, hit.timerCount, killer, victim, hit.damage.ToString());
            if (isTeamHit)
            {
                AddScore(killer, score.killMate);
            }
            else
            {
                killer.statistic.kills++;
                killer.weaponTypeKills[WeaponType(killer)]++;
                // Adds this kill to the round's victims, which the kill boards and endings count.
                playerAchievements.AfterKill(killer, victim, hit);
                LeadershipKills.UpdateLeadershipKills?.Invoke(killer.advancedStatistic.victimsRound.Count);
                AddScore(killer, score.kill);
            }

            OnDeath(victim, killer, hit.timerCount);

            if (!isTeamHit)
            {
                CheckKillsEnding(killer);
                CheckWeaponRace(killer);
            }
        }
        else
        {
            logSpawner.CreateLog(LogType.hit, hit.timerCount, killer, victim, hit.damage.ToString());
            if (!isTeamHit)
            {
                playerAchievements.AfterHit(killer, victim, hit);
            }
            AddScore(killer, isTeamHit ? score.hitMate : score.hit);
            AddScore(victim, score.injury);
        }

        killer.statUpdate?.Invoke();
    }

    /// <summary>
    /// A death by any cause; killer is null when no player shot (grenade, radiation, anomaly, a
    /// base).
    /// </summary>
    private void OnDeath(Player victim, Player killer, ushort time)
    {
        victim.statistic.deaths++;
        victim.status = Status.Dead;
        victim.advancedStatistic.lastDeath = time;
        playerAchievements.AfterDeath(victim);
        SoundManager.Play_player_death();

        if (victim.profile.VIP)
        {
            SoundManager.Play_vip_dead(victim.team);
        }

        AddScore(victim, score.death);

        if (scenarioType == SpecialScenarioOptions.SpecialScenarioType.zombieMode)
        {
            CheckZombieMode(victim, killer, time);
        }
        else if (scenarioType == SpecialScenarioOptions.SpecialScenarioType.vampiresMode)
        {
            CheckVampiresMode(victim, killer);
        }

        CheckDeathEnding(victim, killer);
    }

    private void OnRevive(EventLog revive, Player player)
    {
        SetState(player, revive);
        player.status = Status.Game;
        player.advancedStatistic.countReviveGame++;
        player.advancedStatistic.countReviveRound++;
        player.advancedStatistic.lastRevive = revive.timerCount;
        AddScore(player, score.revive);
        logSpawner.CreateLog(LogType.revive, revive.timerCount, player);
        SoundManager.Play_player_revive();
    }

    private void OnRadiation(RadiationHit_event radiation, Player player)
    {
        SetState(player, radiation);
        player.statistic.injury++;

        if (radiation.health == 0)
        {
            playerAchievements.OnRadiationDeath(player);
            logSpawner.CreateLog(LogType.radiation_kill, radiation.timerCount, player, null, radiation.value.ToString());
            OnDeath(player, null, radiation.timerCount);
        }
        else
        {
            playerAchievements.OnRadiationHit(player);
            logSpawner.CreateLog(LogType.radiation_hit, radiation.timerCount, player, null, radiation.value.ToString());
            AddScore(player, score.injury);
        }
    }

    /// <summary>
    /// The device reports the team it is now in (low byte of the value); teams above 3 are
    /// ignored.
    /// </summary>
    private void OnTeamChange(Change_team_event change, Player player)
    {
        SetState(player, change);
        int team = change.value & 0xFF;
        if (team > 3 || team == player.team)
        {
            return;
        }

        // The team the device chose is kept, so the vampire check does not move the player back.
        player.scenarioStatistic.vampires_mode_teamShouldBe = team;
        Team.PlayerSwitchTo(player, team);
    }

    /// <summary>
    /// band_charge is the headband's charge, tagger_charge_n that of the player's n-th tagger.
    /// </summary>
    private void SetBattery(EventPacket packet, Player player)
    {
        Bandage_Charge_event charge = new Bandage_Charge_event();
        charge.Create(packet);

        if (packet.eventID == (byte)Events.band_charge)
        {
            player.statsCheck.lowBattary = charge.battaryCharge <= LOW_CHARGE;
            if (player.headband != null && player.headband.charge != charge.battaryCharge)
            {
                player.headband.charge = charge.battaryCharge;
                player.headband.UpdateConfig();
            }
        }
        else if (packet.eventID >= (byte)Events.tagger_charge_1 && packet.eventID <= (byte)Events.tagger_charge_5)
        {
            int index = packet.eventID - (byte)Events.tagger_charge_1;
            if (index < player.taggers.Count && player.taggers[index].charge != charge.battaryCharge)
            {
                player.taggers[index].charge = charge.battaryCharge;
                player.taggers[index].onUpdate?.Invoke();
            }
        }
    }

    private void SetState(Player player, EventLog eventLog)
    {
        player.info.currentHealth = eventLog.health;
        player.info.currentLife = eventLog.life;
        player.info.currentArmor = eventLog.armor;
    }

    private void SetStatus(Player player, EventLog eventLog, Status status)
    {
        SetState(player, eventLog);
        player.status = status;
    }

    private int WeaponType(Player player)
    {
        if (player.taggers.Count > 0)
        {
            return player.taggers[0].weaponType;
        }
        return 0;
    }
    #endregion

    #region Control point packets
    /// <summary>
    /// Packets from a control point. A hit on the point carries the shooter's id as the event id;
    /// the point's progress is kept here by its scenario.
    /// </summary>
    public void PacketTypeSwitch(EventPacket packet, ControlPoint point)
    {
        StatisticReader.DeveloperLog(packet);
        if (packet.isConnectionLost)
        {
            point.statsCheck.lastConnectionLost = true;
            point.status = Status.CONNECTION_LOST;
            RecordEvent(packet);
            return;
        }
        point.statsCheck.lastConnectionLost = false;

        if (packet.isEmpty)
        {
            point.statsCheck.lastEmptyPacket = true;
            if (packet.eventID == (byte)Events.band_charge)
            {
                Bandage_Charge_event charge = new Bandage_Charge_event();
                charge.Create(packet);
                point.charge = charge.battaryCharge;
                point.statsCheck.lowBattary = charge.battaryCharge <= LOW_CHARGE;
            }
            return;
        }
        point.statsCheck.lastEmptyPacket = false;

        RecordEvent(packet);

        EventLog eventLog = new EventLog();
        eventLog.Create(packet);
        ControlPointGame gamePoint = point.gamePoint;

        if (packet.eventID >= 1 && packet.eventID <= 126)
        {
            Player player = Gameplay.GetPlayerByID(packet.eventID);
            if (player != null && gamePoint != null)
            {
                OnControlPointHit(point, gamePoint, player, eventLog.timerCount);
                player.statUpdate?.Invoke();
            }
            return;
        }

        switch ((Events)packet.eventID)
        {
            case Events.player_Start:
                point.status = Status.Game;
                gamePoint?.Activate();
                break;
            case Events.player_Pause:
                point.status = Status.Pause;
                break;
            case Events.player_UnPause:
                point.status = Status.UnPause;
                break;
            case Events.player_Stop:
                point.status = Status.Stop;
                gamePoint?.Deactivate();
                break;
            case Events.player_End:
                point.status = Status.End;
                gamePoint?.Deactivate();
                break;
            default:
                Debug.Log($"Unknown event {packet.eventID} from control point {point.id}");
                break;
        }
    }

    /// <summary>
    /// Holding: a shot starts holding for the shooter's team (the round timer fills it). Capture:
    /// each shot fills the team's value. Seesaw: a shot turns the point to the team. Base: shots
    /// by other teams fill the owner's value until the base is destroyed.
    /// </summary>
    private void OnControlPointHit(ControlPoint point, ControlPointGame gamePoint, Player player, ushort time)
    {
        int team = player.team;
        if (team > 3)
        {
            return;
        }

        player.statistic.cp1++;
        AddScore(player, score.hitCP);

        switch (gamePoint.scenario)
        {
            case ControlPointGame.scenarioType.Holding:
                if (gamePoint.completedTeam != -1 || gamePoint.activateTeam == team)
                {
                    return;
                }
                gamePoint.ActivateHolding(team);
                pointHolders[gamePoint] = player;
                playerAchievements.OnControlPointCaptureTime(player);
                logSpawner.CreateLogControlPoint(LogType.cp_hit_holding, time, point, player, team);
                break;
            case ControlPointGame.scenarioType.Capture:
                if (gamePoint.completedTeam != -1)
                {
                    return;
                }
                gamePoint.IncrementValue(team);
                logSpawner.CreateLogControlPoint(LogType.cp_hit_capture, time, point, player, team);
                if (gamePoint.values[team] >= gamePoint.valuesMax[team])
                {
                    gamePoint.Complete(team);
                    player.statistic.cp2++;
                    playerAchievements.OnControlPointCaptureShot(player);
                    if (ending.CP)
                    {
                        StopRound(team);
                    }
                }
                break;
            case ControlPointGame.scenarioType.Seesaw:
                bool turned = gamePoint.values[team] == 0;
                gamePoint.SetValueSeeSaw(team, 1, team);
                logSpawner.CreateLogControlPoint(LogType.cp_hit_capture, time, point, player, team);
                if (turned)
                {
                    player.statistic.cp2++;
                    playerAchievements.OnControlPointCaptureShot(player);
                }
                break;
            case ControlPointGame.scenarioType.Base:
                int owner = point.team;
                if (owner < 0 || owner > 3 || team == owner || gamePoint.completedTeam != -1)
                {
                    return;
                }
                gamePoint.IncrementValue(owner);
                logSpawner.CreateLogControlPoint(LogType.player_hit_base, time, point, player, team);
                if (gamePoint.values[owner] >= gamePoint.valuesMax[owner])
                {
                    gamePoint.Complete(owner);
                    if (ending.baseDestroy)
                    {
                        StopRound(team);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// A holding point is taken once its team has held it for the whole hold time.
    /// </summary>
    private void CheckHoldingPoints()
    {
        for (int i = 0; i < AdditionalSpawner.gameCP.Count; i++)
        {
            ControlPointGame gamePoint = AdditionalSpawner.gameCP[i];
            int team = gamePoint.activateTeam;
            if (gamePoint.scenario != ControlPointGame.scenarioType.Holding ||
                team < 0 || team > 3 ||
                gamePoint.completedTeam != -1 ||
                gamePoint.valuesMax[team] <= 0 ||
                gamePoint.values[team] < gamePoint.valuesMax[team])
            {
                continue;
            }

            gamePoint.Complete(team);
            logSpawner.CreateLogControlPoint(LogType.cp_hit_holding, CurrentTime(), gamePoint.controlPoint, team, gamePoint.valuesMax[team].ToString());

            Player holder;
            if (pointHolders.TryGetValue(gamePoint, out holder) && holder.team == team)
            {
                holder.statistic.cp2++;
                AddScore(holder, score.holdCP);
                holder.statUpdate?.Invoke();
            }

            if (ending.CP)
            {
                StopRound(team);
            }
        }
    }
    #endregion

    #region Special modes
    /// <summary>
    /// A survivor killed by a zombie, or dying at all when infectedAfterDeath is set, becomes a
    /// zombie. The first and the last infection of the round score extra; with no survivors left
    /// the zombies win.
    /// </summary>
    private void CheckZombieMode(Player victim, Player killer, ushort time)
    {
        if (victim.scenarioStatistic.zombie_mode_shouldBeZombie)
        {
            if (killer != null && !killer.scenarioStatistic.zombie_mode_shouldBeZombie)
            {
                playerAchievements.AfterKillZombie(killer, victim);
            }
            return;
        }

        bool bitten = killer != null && killer.scenarioStatistic.zombie_mode_shouldBeZombie;
        SpecialScenarioOptions.ZombieModeOptions options = currentScenario.specialScenarioOptions.zombieModeOptions;
        if (!bitten && (options == null || options.infectedAfterDeath == 0))
        {
            return;
        }

        victim.scenarioStatistic.zombie_mode_shouldBeZombie = true;

        if (bitten)
        {
            killer.advancedStatistic.countInfectGame++;
            // Adds the infection score to the zombie's total.
            playerAchievements.AfterInfectZombie(killer, victim);
            AddRoundScore(killer, score.infectPlayer);
            if (!firstInfectionDone)
            {
                AddScore(killer, score.firstInfected);
            }
            logSpawner.CreateLog(LogType.zombie_bite, time, killer, victim);
        }
        firstInfectionDone = true;
        logSpawner.CreateLog(LogType.zombie_spawn, time, victim);

        SpecialScenariosHandler.instance.SetZombieTo(victim, currentScenario, null);

        if (CountSurvivors() == 0)
        {
            if (bitten)
            {
                AddScore(killer, score.lastInfected);
            }
            StopRound(ZOMBIE_TEAM);
        }
    }

    /// <summary>
    /// An enemy killed by a VIP, or by anyone when the scenario lets carriers infect, is sent to
    /// the killer's team. VIPs are never moved.
    /// </summary>
    private void CheckVampiresMode(Player victim, Player killer)
    {
        if (killer == null || killer.team == victim.team || victim.profile.VIP)
        {
            return;
        }

        SpecialScenarioOptions.VampiresModeOptions options = currentScenario.specialScenarioOptions.vampiresModeOptions;
        if (options == null || (!killer.profile.VIP && options.infectionType == 0))
        {
            return;
        }

        SpecialScenariosHandler.instance.SetVampireTo(victim, currentScenario, killer.team, null);
        killer.advancedStatistic.countInfectGame++;
        playerAchievements.AfterInfectZombie(killer, victim);
        AddRoundScore(killer, score.infectPlayer);
    }

    /// <summary>
    /// After the kills set for the current weapon the killer gets the next one; the kills on the
    /// last weapon win the round.
    /// </summary>
    private void CheckWeaponRace(Player killer)
    {
        if (scenarioType != SpecialScenarioOptions.SpecialScenarioType.weapon_race)
        {
            return;
        }

        SpecialScenarioOptions.WeaponRaceOptions options = currentScenario.specialScenarioOptions.weaponRaceOptions;
        if (options == null || options.weapon_race_presets_by_uid.Count == 0)
        {
            return;
        }

        int weapon = killer.scenarioStatistic.weapon_race_weaponShouldBe;
        int killsToSwitch = 1;
        if (weapon >= 0 && weapon < options.weapon_race_special_kills.Count)
        {
            killsToSwitch = Mathf.Max(1, options.weapon_race_special_kills[weapon]);
        }

        if (killer.scenarioStatistic.weapon_race_killsNum < killsToSwitch)
        {
            return;
        }

        killer.scenarioStatistic.weapon_race_killsNum = 0;
        int next = weapon + 1;
        if (next >= options.weapon_race_presets_by_uid.Count)
        {
            StopRound(killer.team);
            return;
        }

        SpecialScenariosHandler.instance.WeaponRace_SetNewWeapon(killer, options.GetPresetByNumber(next), next);
    }

    private int CountSurvivors()
    {
        int count = 0;
        foreach (Player player in Gameplay.playersList)
        {
            if (!player.scenarioStatistic.zombie_mode_shouldBeZombie)
            {
                count++;
            }
        }
        return count;
    }
    #endregion

    #region Endings
    /// <summary>
    /// Called when the round time has run out, just before GameCycle stops the round: picks the
    /// team to announce. In zombie mode the survivors hold out; with a time ending the team with
    /// the best round score wins.
    /// </summary>
    public void CheckForStopAfterTime()
    {
        if (currentScenario == null)
        {
            return;
        }

        if (scenarioType == SpecialScenarioOptions.SpecialScenarioType.zombieMode)
        {
            winnerTeam = SurvivorsTeam();
        }
        else if (ending.time && isTeamGame)
        {
            winnerTeam = LeadingTeam();
        }
    }

    /// <summary>
    /// Vampire mode ends once every player is in one team, when they started in more than one.
    /// </summary>
    public void CheckForVampiresModeTime()
    {
        if (scenarioType != SpecialScenarioOptions.SpecialScenarioType.vampiresMode || !isPlaying)
        {
            return;
        }

        List<int> startTeams = new List<int>();
        foreach (Player player in Gameplay.playersList)
        {
            if (!startTeams.Contains(player.scenarioStatistic.vampires_mode_startTeam))
            {
                startTeams.Add(player.scenarioStatistic.vampires_mode_startTeam);
            }
        }

        if (startTeams.Count < 2 || Team.GetTeamsCount() != 1)
        {
            return;
        }

        foreach (Team team in Gameplay.teams)
        {
            if (team.havePlayers)
            {
                StopRound(team.Index);
                return;
            }
        }
    }

    /// <summary>
    /// The death of the player set in the scenario, of the last VIP of a team, or of the last
    /// enemy left ends the round.
    /// </summary>
    private void CheckDeathEnding(Player victim, Player killer)
    {
        int killerTeam = killer != null ? killer.team : -1;

        if (ending.deathPlayerID != 0 && victim.UID == ending.deathPlayerID)
        {
            StopRound(killerTeam);
            return;
        }

        if (ending.vipKill && victim.profile.VIP && victim.team < Gameplay.teams.Count &&
            Gameplay.teams[victim.team].advancedStatistic.AliveVIP == 0)
        {
            StopRound(killerTeam);
            return;
        }

        if (ending.allEnemesKilled)
        {
            int teamsWithPlayers = 0;
            int teamsAlive = 0;
            int aliveTeam = -1;
            foreach (Team team in Gameplay.teams)
            {
                if (!team.havePlayers)
                {
                    continue;
                }
                teamsWithPlayers++;
                if (!team.advancedStatistic.IsAllDead)
                {
                    teamsAlive++;
                    aliveTeam = team.Index;
                }
            }

            if (teamsWithPlayers > 1 && teamsAlive <= 1)
            {
                StopRound(aliveTeam);
            }
        }
    }

    /// <summary>
    /// Team game: the team's round score; single game: the player's.
    /// </summary>
    private void CheckScoreEnding(Player player)
    {
        if (ending.score <= 0)
        {
            return;
        }

        int value = player.advancedStatistic.scoreForRound;
        if (isTeamGame && player.team < Gameplay.teams.Count)
        {
            value = Gameplay.teams[player.team].advancedStatistic.TeamScoreRound;
        }

        if (value >= ending.score)
        {
            StopRound(player.team);
        }
    }

    /// <summary>
    /// Team game: the team's kills this round; single game: the player's.
    /// </summary>
    private void CheckKillsEnding(Player killer)
    {
        if (ending.kills <= 0)
        {
            return;
        }

        int value = killer.advancedStatistic.victimsRound.Count;
        if (isTeamGame && killer.team < Gameplay.teams.Count)
        {
            value = Gameplay.teams[killer.team].advancedStatistic.KillsForRound;
        }

        if (value >= ending.kills)
        {
            StopRound(killer.team);
        }
    }

    /// <summary>
    /// Stops a running round; the winner is announced once GameCycle reports the stop.
    /// </summary>
    private void StopRound(int team)
    {
        if (!isPlaying)
        {
            return;
        }

        winnerTeam = team;
        GameCycle.instance.StopGame();
    }

    private void OnStartRound()
    {
        winnerTeam = -1;
        firstInfectionDone = false;
        pointHolders.Clear();
    }

    private void OnStopRound()
    {
        if (winnerTeam >= 0)
        {
            SoundManager.Play_team_win(winnerTeam);
        }
        winnerTeam = -1;
    }

    /// <summary>
    /// The survivors' team when all living survivors share one; -1 otherwise.
    /// </summary>
    private int SurvivorsTeam()
    {
        int team = -1;
        foreach (Player player in Gameplay.playersList)
        {
            if (player.scenarioStatistic.zombie_mode_shouldBeZombie)
            {
                continue;
            }
            if (team != -1 && team != player.team)
            {
                return -1;
            }
            team = player.team;
        }
        return team;
    }

    /// <summary>
    /// The team with the best round score; -1 on a tie or with no players.
    /// </summary>
    private int LeadingTeam()
    {
        int leader = -1;
        int best = int.MinValue;
        foreach (Team team in Gameplay.teams)
        {
            if (!team.havePlayers)
            {
                continue;
            }
            int value = team.advancedStatistic.TeamScoreRound;
            if (value > best)
            {
                best = value;
                leader = team.Index;
            }
            else if (value == best)
            {
                leader = -1;
            }
        }
        return leader;
    }
    #endregion

    #region Score and records
    private void AddScore(Player player, int points)
    {
        if (points == 0)
        {
            return;
        }
        player.statistic.score += points;
        AddRoundScore(player, points);
    }

    /// <summary>
    /// The round score feeds the score board and the score ending.
    /// </summary>
    private void AddRoundScore(Player player, int points)
    {
        if (points == 0)
        {
            return;
        }
        player.advancedStatistic.scoreForRound += points;
        LeadershipScore.UpdateLeadershipScore?.Invoke(player.advancedStatistic.scoreForRound);
        CheckScoreEnding(player);
    }

    /// <summary>
    /// Keeps the packet in the game's event pages and in the current round, if there are any.
    /// </summary>
    private void RecordEvent(EventPacket packet)
    {
        if (GameCycle.instance == null || GameCycle.CurrentGame == null)
        {
            return;
        }

        Game game = GameCycle.CurrentGame;
        game.SetEvent(packet);
        if (game.rounds.Count > 0)
        {
            game.rounds[game.rounds.Count - 1].SetEvent(packet);
        }
    }

    /// <summary>
    /// Seconds since the game started, for entries that come with no packet.
    /// </summary>
    private ushort CurrentTime()
    {
        if (GameCycle.instance == null || GameCycle.CurrentGame == null)
        {
            return 0;
        }
        return (ushort)GameCycle.CurrentGame.info.currentTime;
    }
    #endregion
}
