/*
 * Tracks per-player combat and objective counters in advancedStatistic and scenarioStatistic, and
 * awards or withdraws AchiveType entries as gameplay events arrive. Handlers such as AfterHit,
 * AfterKill, OnBombPlant and OnControlPointCaptureTime update counters and check thresholds
 * straight away. OnRoundStart resets per-round data and OnRoundEnd evaluates round-wide awards
 * across Gameplay.playersList, so the round start must come before that round's events. Capturing
 * a point or planting a bomb stores the acting team in teamActing, which makes later hits and
 * kills count as defending or attacking until a defuse clears it. Add and Remove keep each
 * player's achievement list free of duplicates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UpdaterUI.ScenarioBundle;

public class PlayerAchievements : MonoBehaviour
{
    /// <summary>
    /// Effectivity points per action: objective actions are worth the most, kills are worth more
    /// than hits, and an ace adds its own bonus.
    /// </summary>
    private  int CPcapture              = 12, bombPlant = 12, bombDefuse = 12;
    private  int killCapturePlayer      = 8, hitCapturePlayer = 4;
    private  int killDefend             = 6, hitDefend = 2;
    private  int openfrag               = 4;
    private  int hitScore               = 1, killScore = 3;
    private  int aceScore               = 10;

    [SerializeField]
    GameSettings gameSettings;
    Scenario currentScenario => gameSettings.currentScenario;

    /// <summary>
    /// Id of the player who last captured a point or planted a bomb; it stays -1 until then, and a
    /// defuse does not reset it.
    /// </summary>
    [HideInInspector]
    public int activator = -1;

    /// <summary>
    /// Team that last activated an objective, or -1 for none; team is a byte, so -1 never matches
    /// any player's team.
    /// </summary>
    private int         teamActing = -1;

    /// <summary>
    /// Clears the kill streak used by the multi-kill and ace checks. statue needs deaths of at
    /// least three times kills and more than two kills, e.g. 3 kills and 9 deaths. The
    /// ace-in-the-hole flag needs at least 3 game victims and at least five times as many killers,
    /// e.g. 3 victims and 15 killers.
    /// </summary>
    public void AfterDeath(Player player)
    {
        player.advancedStatistic.victimsWithoutDeath.Clear();

        if (player.profile.VIP)
        {
            player.advancedStatistic.countDeathWithLeader++;
        }

        if (player.statistic.deaths >= player.statistic.kills * 3 && player.statistic.kills > 2)
        {
            Add(player, AchiveType.statue);
        }

        if (player.advancedStatistic.victimsGame.Count >= 3 && player.advancedStatistic.victimsGame.Count * 5 <= player.advancedStatistic.killersGame.Count)
        {
            player.advancedStatistic.chanceToAceInTheHole = true;
        }
    }

    /// <summary>
    /// The integer division runs before the multiplication. For 7 leader rounds: 7 / 3 = 2, then 2
    /// * 2.3 = 4.6, truncated to 4. So 5 or more deaths as leader replace goodLeader with
    /// badLeader. More than two leader rounds with no deaths give goodLeader.
    /// </summary>
    void CheckForLeaderGame(Player player)
    {
        int koef = (int)(player.advancedStatistic.countLeader / 3 * 2.3);

        if (player.advancedStatistic.countDeathWithLeader > koef)
        {
            Remove(player, AchiveType.goodLeader);
            Add(player, AchiveType.badLeader);
        }

        if (player.advancedStatistic.countLeader > 2 && player.advancedStatistic.countDeathWithLeader == 0)
        {
            Add(player, AchiveType.goodLeader);
        }
    }

    /// <summary>
    /// Called for each kill. OpenFragChecker runs first because it looks for any earlier victim
    /// this round, and the victim lists are extended right after; calling it later would hide the
    /// first kill. The victim is added to victimsWithoutDeath before CheckForAce and CheckForKills,
    /// so both checks include this kill. teamActing decides whether the kill earns defend or attack
    /// points.
    /// </summary>
    public void AfterKill(Player killer, Player victim, EventsDRADELOR.Hit_event hitEvent)
    {
        OpenFragChecker(killer);

        killer.advancedStatistic.victimsGame.Add(victim.id);
        killer.advancedStatistic.victimsRound.Add(victim.id);
        killer.advancedStatistic.victimsWithoutDeath.Add(victim.id);

        killer.scenarioStatistic.weapon_race_killsNum = killer.scenarioStatistic.weapon_race_killsNum + 1;

        killer.advancedStatistic.damageTo += hitEvent.damage;

        victim.advancedStatistic.killersGame.Add(killer.id);
        victim.advancedStatistic.killersRound.Add(killer.id);
        victim.advancedStatistic.damageFrom += hitEvent.damage;

        killer.advancedStatistic.SetEffectivity(hitEvent.timerCount, killScore);

        CheckDoubleTripple(killer, hitEvent);

        if (killer.team == teamActing)
        {
            killer.advancedStatistic.effectivityPOIDefend += killDefend;
            killer.advancedStatistic.SetEffectivity(hitEvent.timerCount, killDefend);
        }
        else if (victim.team == teamActing)
        {
            killer.advancedStatistic.effectivityPOIAttack += killCapturePlayer;
            killer.advancedStatistic.SetEffectivity(hitEvent.timerCount, killCapturePlayer);
        }

        if (CheckForAce(killer, victim))
        {
            Add(killer, AchiveType.ace);
        }

        CheckForKills(killer);

        if (killer.statistic.kills >= killer.statistic.deaths * 3 && killer.statistic.deaths > 2)
        {
            Add(killer, AchiveType.statue);
        }

        // punisher applies when the killer's most recent killer is this victim, so the kill pays
        // that death back.
        if (killer.advancedStatistic.killersGame.Count != 0 && killer.advancedStatistic.killersGame[killer.advancedStatistic.killersGame.Count - 1] == victim.id)
        {
            Add(killer, AchiveType.punisher);
        }

        // lastFragger needs game victims of at least 1.25 times game killers, e.g. 5 victims
        // against 4 killers.
        if (killer.advancedStatistic.chanceToAceInTheHole == true)
        {
            if (killer.advancedStatistic.victimsGame.Count >= killer.advancedStatistic.killersGame.Count * 1.25f)
            {
                Add(killer, AchiveType.lastFragger);
            }
        }
    }

    /// <summary>
    /// Adds the scenario's infection score through the score setter, which fires onScoreUpdate.
    /// </summary>
    public void AfterInfectZombie(Player killer, Player victim)
    {
        killer.statistic.score += currentScenario.scoreSettings.infectPlayer;
    }

    public void AfterKillZombie(Player killer, Player victim)
    {
        killer.advancedStatistic.countZombieKilled += 1;
    }

    /// <summary>
    /// Keeps at most the last three kill times. Kills within 1 time unit count as double; three
    /// within 1 as triple.
    /// </summary>
    void CheckDoubleTripple(Player killer, EventsDRADELOR.Hit_event hitEvent)
    {
        // Trims the list to two entries so that it holds at most three once this kill is added;
        // the breaker stops the loop after ten removals.
        if (killer.advancedStatistic.timeKills.Count >= 3)
        {
            int breaker = 0;
            while (killer.advancedStatistic.timeKills.Count >= 3)
            {
                breaker++;
                killer.advancedStatistic.timeKills.RemoveAt(0);
                if (breaker >= 10)
                {
                    Debug.LogError("Infinity While");
                    break;
                }
            }
        }

        killer.advancedStatistic.timeKills.Add(hitEvent.timerCount);

        if (killer.advancedStatistic.timeKills.Count == 1)
        {
            return;
        }
        else if (killer.advancedStatistic.timeKills.Count == 2)
        {
            // Example: kills at times 5 and 6 differ by 1 and give doubleKill; kills at times 5
            // and 7 give nothing.
            if (killer.advancedStatistic.timeKills[1] - killer.advancedStatistic.timeKills[0] <= 1)
            {
                Add(killer, AchiveType.doubleKill);
                return;
            }
        }
        else if (killer.advancedStatistic.timeKills.Count == 3)
        {
            // Example: times 5, 5, 6 span 1 and give trippleKill. Times 3, 5, 6 fail the span, but
            // the last two are 1 apart, which gives doubleKill.
            if (killer.advancedStatistic.timeKills[2] - killer.advancedStatistic.timeKills[0] <= 1)
            {
                Add(killer, AchiveType.trippleKill);
                return;
            }
            else if (killer.advancedStatistic.timeKills[2] - killer.advancedStatistic.timeKills[1] <= 1)
            {
                Add(killer, AchiveType.doubleKill);
                return;
            }
        }
    }

    /// <summary>
    /// Awards openFrag only when no player on any team has a victim recorded this round; any
    /// earlier kill this round makes it return early.
    /// </summary>
    void OpenFragChecker(Player killer)
    {
        foreach (Player enemy in Gameplay.playersList)
        {
            if (enemy.advancedStatistic.victimsRound.Count != 0)
            {
                return;
            }
        }

        AddEffectivity(killer, openfrag);
        Add(killer, AchiveType.openFrag);
        return;
    }

    /// <summary>
    /// Streak tiers replace each other. Three kills without dying give killsx3 unless a higher tier
    /// is already held; four swap it for Killsx4; five swap both for killsxMoreThan4. The counts
    /// are compared exactly, so kills past the fifth add nothing.
    /// </summary>
    void CheckForKills(Player killer)
    {
        if (killer.advancedStatistic.victimsWithoutDeath.Count == 3 && 
            !AlreadyHave(killer, AchiveType.Killsx4) && 
            !AlreadyHave(killer, AchiveType.killsxMoreThan4))
        {
            Add(killer, AchiveType.killsx3);
        }

        if (killer.advancedStatistic.victimsWithoutDeath.Count == 4 &&
            !AlreadyHave(killer, AchiveType.killsxMoreThan4))
        {
            Add(killer, AchiveType.Killsx4);
            Remove(killer, AchiveType.killsx3);
        }

        if(killer.advancedStatistic.victimsWithoutDeath.Count == 5)
        {
            Remove(killer, AchiveType.killsx3);
            Remove(killer, AchiveType.Killsx4);
            Add(killer, AchiveType.killsxMoreThan4);
        }
    }

    /// <summary>
    /// Records the hit in the game and round counters, the hit lists and the damage totals of both
    /// players. As in AfterKill, the hitter earns defend points when its own team activated the
    /// objective, and attack points when the victim's team did.
    /// </summary>
    public void AfterHit(Player killer, Player victim, EventsDRADELOR.Hit_event hit)
    {
        killer.advancedStatistic.countHitsGame += 1;
        killer.advancedStatistic.countHitsRound += 1;

        victim.advancedStatistic.countInjGame += 1;
        victim.advancedStatistic.countInjRound += 1;

        killer.advancedStatistic.victimHit.Add(victim.id);
        victim.advancedStatistic.killerHits.Add(killer.id);

        killer.advancedStatistic.damageTo += hit.damage;
        victim.advancedStatistic.damageFrom += hit.damage;

        if (killer.team == teamActing)
        {
            killer.advancedStatistic.effectivityPOIDefend += hitDefend;
            AddEffectivity(killer, hitDefend);
        }
        else if (victim.team == teamActing)
        {
            killer.advancedStatistic.effectivityPOIAttack += hitCapturePlayer;
            AddEffectivity(killer, hitCapturePlayer);
        }

        killer.advancedStatistic.SetEffectivity(hit.timerCount, hitScore);
        AddEffectivity(killer, hitScore);
    }

    public void AfterGranateDeath(Player player)
    {
        Add(player, AchiveType.granateDeath);
    }

    /// <summary>
    /// After more than three rounds the threshold is countRounds / 5: 12 rounds need 2 losses, and
    /// 4 rounds give 0, so the first loss already qualifies. Before that, 5 losses are needed.
    /// </summary>
    public void AfterConnectionLost(Player player)
    {
        player.advancedStatistic.countConnectionLost += 1;

        if (player.advancedStatistic.countRounds > 3)
        {
            int koef = player.advancedStatistic.countRounds / 5;

            if (player.advancedStatistic.countConnectionLost >= koef)
            {
                Add(player, AchiveType.lost);
            }
        }
        else
        {
            if (player.advancedStatistic.countConnectionLost >= 5)
            {
                Add(player, AchiveType.lost);
            }
        }
    }

    /// <summary>
    /// Starts a round for each listed player. It counts the round, records the starting team for
    /// the traitor check, resets the weapon race and round counters, and clears the round victim
    /// and killer lists and the streak. The score and kill callbacks fire afterwards so displays
    /// refresh.
    /// </summary>
    public void OnRoundStart()
    {
        foreach (Player player in Gameplay.playersList)
        {
            player.advancedStatistic.countRounds += 1;

            player.advancedStatistic.teamStartID = player.team;

            player.scenarioStatistic.weapon_race_killsNum = 0;

            player.scenarioStatistic.weapon_race_weaponNum = -1;

            player.advancedStatistic.victimsRound.Clear();
            player.advancedStatistic.killersRound.Clear();
            player.advancedStatistic.victimsWithoutDeath.Clear();

            player.advancedStatistic.countHitsRound = 0;
            player.advancedStatistic.countInjRound = 0;
            player.advancedStatistic.hitsByRadiationRound = 0;
            player.advancedStatistic.deathsByRadiationRound = 0;
            player.advancedStatistic.scoreForRound = 0;

            if (player.statistic.onScoreUpdate != null)
                player.statistic.onScoreUpdate();
            if (player.statistic.onKill != null)
                player.statistic.onKill();
        }
    }

    /// <summary>
    /// Finds the highest round count among the players. At 2 rounds, players with fewer rounds get
    /// sorryImLate. Beyond 2, players with fewer rounds get toiletMaster unless they already hold
    /// sorryImLate. An empty list leaves the maximum at -1, which matches no branch.
    /// </summary>
    void CheckForSorryImLate()
    {
        int countRounds = -1;

        foreach(Player player in Gameplay.playersList)
        {
            if (player.advancedStatistic.countRounds > countRounds)
            {
                countRounds = player.advancedStatistic.countRounds;
            }
        }

        if (countRounds == 1 || countRounds == 0)
        {
            return;
        }
        else if (countRounds == 2)
        {
            foreach (Player player in Gameplay.playersList)
            {
                if (player.advancedStatistic.countRounds < countRounds)
                {
                    Add(player, AchiveType.sorryImLate);
                }
            }
        }
        else if (countRounds > 2)
        {
            foreach (Player player in Gameplay.playersList)
            {
                if (player.advancedStatistic.countRounds < countRounds && !AlreadyHave(player, AchiveType.sorryImLate))
                {
                    Add(player, AchiveType.toiletMaster);
                }
            }
        }
    }

    /// <summary>
    /// The order matters: objective awards come first, then the per-player leader, traitor and neo
    /// checks. CheckStupidAdmin runs last so it can withdraw the neo awards just given.
    /// </summary>
    public void OnRoundEnd()
    {
        CheckForCheckPoint();

        foreach (Player player in Gameplay.playersList)
        {
            CheckForLeaderGame(player);

            // teamStartID is -1 after ClearPlayer until the next round start, which skips this
            // traitor check.
            if (player.advancedStatistic.teamStartID != -1 && player.advancedStatistic.teamStartID != player.team)
            {
                Add(player, AchiveType.traitor);
            }

            if (player.advancedStatistic.countInjRound == 0)
            {
                Add(player, AchiveType.neo);
            }
        }

        CheckForSorryImLate();
        CheckStupidAdmin();
    }

    /// <summary>
    /// If at least a third of the players hold neo, it is removed from all of them. Example: 9
    /// players give countMax 3. With fewer than 3 players countMax is 0, so neo is always removed.
    /// </summary>
    public void CheckStupidAdmin()
    {
        int count = 0;
        int countMax = Gameplay.playersList.Count / 3;

        foreach (Player player in Gameplay.playersList)
        {
            if (AlreadyHave(player, AchiveType.neo))
            {
                count += 1;
            }
        }

        if (count >= countMax)
        {
            foreach (Player player in Gameplay.playersList)
            {
                Remove(player, AchiveType.neo);
            }
        }
    }

    /// <summary>
    /// Only the round victim list and the streak are cleared; game-wide lists and counters are
    /// kept.
    /// </summary>
    public void OnGameEnd()
    {
        foreach (Player player in Gameplay.playersList)
        {
            player.advancedStatistic.victimsRound.Clear();
            player.advancedStatistic.victimsWithoutDeath.Clear();
        }
    }

    /// <summary>
    /// Planting activates the objective for the planter's team. After three rounds, boomberman
    /// needs (countRounds / 3) * 2 plants, e.g. 7 rounds need 4. Before that it needs more than 5
    /// plants.
    /// </summary>
    public void OnBombPlant(Player player)
    {
        player.advancedStatistic.countBombPlanting += 1;

        ActivePOI_Bomb(player);

        if (player.advancedStatistic.countRounds > 3)
        {
            int koef = (player.advancedStatistic.countRounds / 3) * 2;

            if (player.advancedStatistic.countBombPlanting >= koef)
            {
                Add(player, AchiveType.boomberman);
            }
        }
        else
        {
            if (player.advancedStatistic.countBombPlanting > 5)
            {
                Add(player, AchiveType.boomberman);
            }
        }
    }

    /// <summary>
    /// A defuse ends the objective by clearing teamActing. dog needs at least 3 plants across all
    /// players, with more than half of them by this defuser. Example: 7 plants give half 3, so 4
    /// plants of the defuser's own qualify.
    /// </summary>
    public void OnBombDefuse(Player player)
    {
        player.advancedStatistic.countBombDefuse += 1;

        player.advancedStatistic.effectivityPOIDefend += bombDefuse;
        AddEffectivity(player, bombDefuse);

        teamActing = -1;

        int countPlants = FindCountPlants();

        if (countPlants < 3)
        {
            return;
        }

        int half = countPlants / 2;

        if (player.advancedStatistic.countBombPlanting > half)
        {
            Add(player, AchiveType.dog);
        }
    }

    int FindCountPlants()
    {
        int count = 0;

        foreach (Player player in Gameplay.playersList)
        {
            count += player.advancedStatistic.countBombPlanting;
        }

        return count;
    }

    /// <summary>
    /// A value of 1 counts as a perfect reload and 0 as a bad one; any other value only adds to the
    /// total.
    /// </summary>
    public void OnReload(Player player, int value)
    {
        player.advancedStatistic.countReloads += 1;

        if (value == 1)
        {
            player.advancedStatistic.countPerfectoReloads += 1;
        }

        if (value == 0)
        {
            player.advancedStatistic.countStupidReloads += 1;
        }
    }

    /// <summary>
    /// An ace needs every player on the victim's team, the victim included, to appear in the
    /// killer's victimsWithoutDeath. Players are matched by id. aceScore is added only when the
    /// check succeeds.
    /// </summary>
    bool CheckForAce(Player player, Player victim)
    {
        int vID = victim.team;
        List<Player> team = new List<Player>();

        foreach (Player playerNew in Gameplay.playersList)
        {
            if (playerNew.team == vID)
            {
                team.Add(playerNew);
            }
        }

        foreach (Player player1 in team)
        {
            bool live = false;
            foreach (int killW in player.advancedStatistic.victimsWithoutDeath)
            {
                if (player1.id == killW)
                {
                    live = true;
                    break;
                }
            }
            if (!live)
            {
                return false;
            }
        }

        AddEffectivity(player, aceScore);
        return true;
    }

    public void OnRadiationHit(Player player)
    {
        player.advancedStatistic.hitsByRadiation += 1;

        player.advancedStatistic.hitsByRadiationRound += 1;

        // With no radiation deaths the product on the right is 0, so the first radiation hit
        // already meets the second condition. Example: 2 deaths over 3 rounds need more than 30
        // hits.
        if ((player.advancedStatistic.hitsByRadiationRound > 15 && player.advancedStatistic.deathsByRadiationRound == 0) ||
            player.advancedStatistic.hitsByRadiation > player.advancedStatistic.deathsByRadiation * player.advancedStatistic.countRounds * 5)
        {
            Add(player, AchiveType.goodStalker);
        }
    }

    public void OnRadiationDeath(Player player)
    {
        player.advancedStatistic.deathsByRadiation += 1;

        player.advancedStatistic.deathsByRadiationRound += 1;

        // Example: 4 rounds allow up to 12 radiation deaths before badStalker; more than 5 in one
        // round is enough on its own.
        if (player.advancedStatistic.deathsByRadiationRound > 5 ||
            player.advancedStatistic.deathsByRadiation > player.advancedStatistic.countRounds * 3)
        {
            Add(player, AchiveType.badStalker);
        }
    }

    /// <summary>
    /// The coroutine of the running timed capture, or null.
    /// </summary>
    Coroutine capturingCoroutine;
    /// <summary>
    /// Each timed capture restarts the per-second timer for the new capturer and stops the previous
    /// one, so only one player gains CaptureSeconds at a time. Shot captures leave the timer
    /// untouched.
    /// </summary>
    public void     OnControlPointCaptureTime(Player player)
    {
        player.advancedStatistic.countCaptureByTime += 1;

        if(capturingCoroutine != null)
        {
            StopCoroutine(capturingCoroutine);
        }

        capturingCoroutine = StartCoroutine(controlPointCapturing(player));

        ActivePOI_CP(player);
    }

    public void OnControlPointCaptureShot(Player player)
    {
        player.advancedStatistic.countCaptureByShot += 1;

        ActivePOI_CP(player);
    }

    void ActivePOI_CP(Player player)
    {
        activator = player.id;
        player.advancedStatistic.effectivityPOIAttack += CPcapture;
        AddEffectivity(player, CPcapture);
        teamActing = player.team;
    }

    void ActivePOI_Bomb(Player player)
    {
        activator = player.id;
        player.advancedStatistic.effectivityPOIAttack += bombPlant;
        AddEffectivity(player, bombPlant);
        teamActing = player.team;
    }

    /// <summary>
    /// Skipped when nobody captured anything. max holds the highest by-time capture count. defender
    /// goes to players whose combined shot and time count equals max, when max is above 0.
    /// blindHero goes to players with KDA above 1 who captured fewer times than the rounds they
    /// played.
    /// </summary>
    void CheckForCheckPoint()
    {
        bool check = false;

        foreach (Player player in Gameplay.playersList)
        {
            if (player.advancedStatistic.countCaptureByShot != 0 ||
                player.advancedStatistic.countCaptureByTime != 0)
            {
                check = true;
                break;
            }
        }

        if (!check)
        {
            return;
        }

        int max = -1;

        foreach (Player player in Gameplay.playersList)
        {
            int counterPoint = player.advancedStatistic.countCaptureByShot + player.advancedStatistic.countCaptureByTime;

            if (player.advancedStatistic.countCaptureByTime > max)
            {
                max = player.advancedStatistic.countCaptureByTime;
            }

            if (GetKDA(player) > 1 && counterPoint < player.advancedStatistic.countRounds)
            {
                Add(player, AchiveType.blindHero);
            }
        }

        foreach (Player player in Gameplay.playersList)
        {
            int counterPoint = player.advancedStatistic.countCaptureByShot + player.advancedStatistic.countCaptureByTime;
            if (counterPoint == max && max != 0)
            {
                Add(player, AchiveType.defender);
            }
        }
    }

    /// <summary>
    /// With zero deaths this gives positive infinity when kills are above 0, which passes the &gt;
    /// 1 test, and NaN when kills are also 0, which fails it.
    /// </summary>
    float GetKDA(Player player)
    {
        return (float)((float)player.statistic.kills / player.statistic.deaths);
    }

    /// <summary>
    /// Adds one second of capture time per real second until stopped; it never ends on its own.
    /// </summary>
    IEnumerator controlPointCapturing(Player player)
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            player.advancedStatistic.CaptureSeconds += 1;
        }
    }

    bool AlreadyHave(Player player, AchiveType achieve)
    {
        foreach (AchiveType ach in player.advancedStatistic.achieves)
        {
            if (ach == achieve)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Ignores an achievement that is already held, so each type appears at most once.
    /// </summary>
    public void Add(Player player, AchiveType achieve)
    {
        if (AlreadyHave(player, achieve))
        {
            return;
        }

        player.advancedStatistic.achieves.Add(achieve);
    }

    /// <summary>
    /// Removes every occurrence; a-- checks the same index again after RemoveAt shifts the
    /// remaining items down.
    /// </summary>
    public void Remove(Player player, AchiveType achieve)
    {
        if (!AlreadyHave(player, achieve))
        {
            return;
        }

        for (int a = 0; a < player.advancedStatistic.achieves.Count; a++)
        {
            if (player.advancedStatistic.achieves[a] == achieve)
            {
                player.advancedStatistic.achieves.RemoveAt(a);
                a--;
            }
        }
    }

    /// <summary>
    /// Resets achievements, hit and kill lists and counters. teamStartID -1 makes OnRoundEnd skip
    /// the traitor check until the next OnRoundStart, and weapon_race_weaponNum -1 matches the
    /// value set at round start.
    /// </summary>
    public void ClearPlayer(Player player)
    {
        player.advancedStatistic.achieves.Clear();
        player.advancedStatistic.killersGame.Clear();
        player.advancedStatistic.killersRound.Clear();
        player.advancedStatistic.victimsGame.Clear();
        player.advancedStatistic.victimsRound.Clear();
        player.advancedStatistic.victimsWithoutDeath.Clear();

        player.advancedStatistic.countHitsGame = 0;
        player.advancedStatistic.countHitsRound = 0;
        player.advancedStatistic.countInjGame = 0;
        player.advancedStatistic.countInjRound = 0;

        player.advancedStatistic.scoreForRound = 0;

        player.advancedStatistic.countAddAmmo = 0;
        player.advancedStatistic.countBombDefuse = 0;
        player.advancedStatistic.countBombPlanting = 0;
        player.advancedStatistic.countCaptureByShot = 0;
        player.advancedStatistic.countCaptureByTime = 0;
        player.advancedStatistic.countConnectionLost = 0;
        player.advancedStatistic.countDeathsByGranate = 0;
        player.advancedStatistic.countFullReloads = 0;
        player.advancedStatistic.countHeal = 0;
        player.advancedStatistic.countKillsByAdmin = 0;
        player.advancedStatistic.countKillsByGranate = 0;
        player.advancedStatistic.countPerfectoReloads = 0;
        player.advancedStatistic.countReloads = 0;
        player.advancedStatistic.countRounds = 0;
        player.advancedStatistic.countStupidReloads = 0;
        player.advancedStatistic.deathsByRadiation = 0;
        player.advancedStatistic.hitsByRadiation = 0;
        player.advancedStatistic.teamStartID = -1;

        player.advancedStatistic.countDeathWithLeader = 0;
        player.advancedStatistic.countLeader = 0;

        player.scenarioStatistic.weapon_race_killsNum = 0;
        player.scenarioStatistic.weapon_race_weaponNum = -1;
        player.scenarioStatistic.weapon_race_weaponShouldBe = 0;
    }

    public void AddEffectivity(Player player, int points)
    {
    }

    public void ClearAllAchievements()
    {
        foreach(Player player in Gameplay.playersList)
        {
            ClearPlayer(player);
        }
    }
}
