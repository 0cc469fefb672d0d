/*
 * Holds one player's detailed match statistics as a serializable bag of public fields: lists of
 * other players' IDs or values plus plain counters grouped by damage, game mode, weapon and leader
 * play. Other code writes the fields directly, while SetEffectivity records timed effectivity
 * samples. The + operator folds one record into another in place, which lets several per-round or
 * per-session records be combined into a single total.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class AdvancedStatistictPlayer
{
	/// <summary>
	/// Starts empty and is grown with AddRange when records are merged, so an achievement can
	/// appear more than once.
	/// </summary>
	public List<AchiveType> achieves = new List<AchiveType>();

	public List<int> killersGame = new List<int>();

	public List<int> killersRound = new List<int>();

	public List<int> killerHits = new List<int>();

	/// <summary>
	/// Holds ushort values, so each entry is limited to 0 through 65535.
	/// </summary>
	public List<ushort> timeKills = new List<ushort>();

	public List<int> victimsGame = new List<int>();

	public List<int> victimsRound = new List<int>();

	public List<int> victimsWithoutDeath = new List<int>();

	public List<int> victimHit = new List<int>();

	/// <summary>
	/// Parallel to gameEffectivityTime: entry i here was recorded at the time in entry i there, and
	/// both lists grow only together through SetEffectivity.
	/// </summary>
	public List<int> gameEffectivity = new List<int>();

	public List<uint> gameEffectivityTime = new List<uint>();

	/// <summary>
	/// Starts at -1 rather than 0, the default every other int field here gets.
	/// </summary>
	public int teamStartID = -1;

	//Damage

	public int damageFrom;

	public int damageTo;

	public int countHitsGame;

	public int countHitsRound;

	public int countInjGame;

	public int countInjRound;

	public int countReviveGame;

	public int countReviveRound;

	public int countInfectGame;

	public int countZombieKilled;

	public int scoreForRound;

	public int effectivityPOIAttack;

	public int effectivityPOIDefend;

	//GameModes

	public int countBombPlanting;

	public int countBombDefuse;

	public int countCaptureByTime;

	public int CaptureSeconds;

	public int countCaptureByShot;

	//Other

	public int countRounds;

	public int countAddAmmo;

	public int countHeal;

	public int countConnectionLost;

	public int countDeathsByGranate;

	public int countKillsByGranate;

	public int countKillsByAdmin;

	public int hitsByRadiation;

	public int deathsByRadiation;

	public int hitsByRadiationRound;

	public int deathsByRadiationRound;

	//Weapon

	public int countReloads;

	public int countStupidReloads;

	public int countPerfectoReloads;

	public int countFullReloads;

	public int countRefillClipsGame;

	public int countRefillClipsRound;

	public int countRefillLifesGame;

	public int countRefillLifesRound;

	//TDM

	public int countDeathWithLeader;

	public int countLeader;

	public bool chanceToAceInTheHole;

	public float avarageLife;

	public int lastRevive;

	public int lastDeath;

	/// <summary>
	/// Appends to both effectivity lists in the same call so their indexes stay paired; for
	/// example, SetEffectivity(120, 5) adds 5 to gameEffectivity and 120 to gameEffectivityTime at
	/// the same index.
	/// </summary>
	public void SetEffectivity(uint time, int points)
	{
		gameEffectivity.Add(points);
		gameEffectivityTime.Add(time);
	}

	/// <summary>
	/// Mutates and returns a rather than building a new record, so a + b changes a and leaves b as
	/// it was; lists are appended and counters summed. Fields not listed below keep a's values,
	/// among them damageFrom, damageTo, countInfectGame, timeKills, the effectivity lists and the
	/// refill counters.
	/// </summary>
	public static AdvancedStatistictPlayer operator +(AdvancedStatistictPlayer a, AdvancedStatistictPlayer b)
	{
		a.achieves.AddRange(b.achieves);
		a.CaptureSeconds += b.CaptureSeconds;
		a.countAddAmmo += b.countAddAmmo;
		a.countBombDefuse += b.countBombDefuse;
		a.countBombPlanting += b.countBombPlanting;
		a.countCaptureByShot += b.countCaptureByShot;
		a.countCaptureByTime += b.countCaptureByTime;
		a.countConnectionLost += b.countConnectionLost;
		a.countDeathsByGranate += b.countDeathsByGranate;
		a.countDeathWithLeader += b.countDeathWithLeader;
		a.countFullReloads += b.countFullReloads;
		a.countHeal += b.countHeal;
		a.countHitsGame += b.countHitsGame;
		a.countHitsRound += b.countHitsRound;
		a.countInjGame += b.countInjGame;
		a.countInjRound += b.countInjRound;
		a.countKillsByAdmin += b.countKillsByAdmin;
		a.countKillsByGranate += b.countKillsByGranate;
		a.countLeader += b.countLeader;
		a.countPerfectoReloads += b.countPerfectoReloads;
		a.countReloads += b.countReloads;
		a.countRounds += b.countRounds;
		a.countStupidReloads += b.countStupidReloads;
		a.deathsByRadiation += b.deathsByRadiation;
		a.deathsByRadiationRound += b.deathsByRadiationRound;
		a.effectivityPOIAttack += b.effectivityPOIAttack;
		a.effectivityPOIDefend += b.effectivityPOIDefend;
		a.hitsByRadiation += b.hitsByRadiation;
		a.hitsByRadiationRound += b.hitsByRadiationRound;
		a.killerHits.AddRange(b.killerHits);
		a.killersGame.AddRange(b.killersGame);
		a.killersRound.AddRange(b.killersRound);
		a.victimHit.AddRange(b.victimHit);
		a.victimsGame.AddRange(b.victimsGame);
		a.victimsRound.AddRange(b.victimsRound);
		a.victimsWithoutDeath.AddRange(b.victimsWithoutDeath);
		return a;
	}
}
