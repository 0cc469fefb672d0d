/*
 * Defines the game's shared vocabulary: achievement kinds, device event codes, game phases,
 * kill-feed log kinds and the GameLogData record for one log line. It also holds the
 * configuration-window, button-sound and team-layout enums. GameLogData is the only type here that
 * needs UnityEngine, for its two avatar Texture fields.
 */
using UnityEngine;

/// <summary>
/// Values run contiguously from 0 to 30 with no gaps, giving 31 members.
/// </summary>
public enum AchiveType
{
    ace = 0,
    badLeader = 1,
    badStalker = 2,
    basketball = 3,
    blindHero = 4,
    defender = 5,
    divan = 6,
    dog = 7,
    economist = 8,
    goodLeader = 9,
    goodStalker = 10,
    granateDeath = 11,
    hider = 12,
    lastFragger = 13,
    lost = 14,
    boomberman = 15,
    Killsx4 = 16,
    killsx3 = 17,
    killsxMoreThan4 = 18,
    doubleKill = 19,
    trippleKill = 20,
    openFrag = 21,
    avanger = 22,
    punisher = 23,
    sorryImLate = 24,
    toiletMaster = 25,
    traitor = 26,
    statue = 27,
    neo = 28,
    always_zombie = 29,
    always_survival = 30
}

/// <summary>
/// Codes are fixed, sparse numbers starting at 130, not ordinals. Casting a number with no member
/// gives an unnamed Events value rather than an error.
/// </summary>
public enum Events
{
    band_charge = 130,
    tagger_charge_1 = 131,
    tagger_charge_2 = 132,
    tagger_charge_3 = 133,
    tagger_charge_4 = 134,
    tagger_charge_5 = 135,
    error_band = 140,
    revive = 200,
    health_first_aid_kit = 201,
    health_anomaly = 202,
    revive_revive_point = 203,
    revive_autorevive = 204,
    add_clips_ammobox = 211,
    reload = 212,
    granate_death = 222,
    radiation_damage = 225,
    player_Start = 231,
    player_Pause = 232,
    player_UnPause = 233,
    player_Stop = 234,
    player_End = 235,
    player_team_change = 236,
    player_take_new_tagger = 237,
    player_disconnect_weapon = 238,
    player_switch_team = 239,
    player_disconnect = 240
}

public enum GameState
{
    BeforeGame = 0,
    Play = 1,
    Pause = 2,
    AfterRound = 3,
    AfterGame = 4,
    SettingsOut = 5
}

/// <summary>
/// Shares its name with UnityEngine.LogType. Code that uses both, as the Unity log hook in
/// TELLANO_LogManager does, must qualify the Unity one.
/// </summary>
public enum LogType
{
    hit = 0,
    kill = 1,
    revive = 2,
    zombie_bite = 3,
    zombie_spawn = 4,
    cp_hit_capture = 5,
    cp_hit_holding = 6,
    base_hit_player = 7,
    base_kill_player = 8,
    player_hit_base = 9,
    granate_kill = 10,
    radiation_hit = 11,
    radiation_kill = 12,
    first_aid_kid = 13,
    anomaly = 14
}

/// <summary>
/// A struct, so assigning it copies every field. value, value_1, value_2 and time are strings, so
/// numbers and times are formatted before they are stored here.
/// </summary>
public struct GameLogData
{
    public LogType type;
    public string player_1_name;
    public int player_1_team;
    public Texture player_1_avatar;
    public string player_2_name;
    public int player_2_team;
    public Texture player_2_avatar;
    public string controlPoint_name;
    public int controlPoint_team;
    public string value;
    public string value_1;
    public string value_2;
    public string time;
}

/// <summary>
/// The members group by prefix: Configurator_ takes 0 to 3, Settings_ 4 to 7 and Scenario_ 8 to 11.
/// </summary>
public enum ConfigurationWindowOpen
{
    Configurator_Headband = 0,
    Configurator_additional = 1,
    Configurator_Radiobase = 2,
    Configurator_Presets = 3,
    Settings_ending = 4,
    Settings_sounds = 5,
    Settings_fiscal = 6,
    Settings_Displays = 7,
    Scenario_Main = 8,
    Scenario_Points = 9,
    Scenario_Ending = 10,
    Scenario_Special = 11
}

/// <summary>
/// NULL is 0, so a default-initialised field means no sound.
/// </summary>
public enum sound_button
{
    NULL = 0,
    select = 1,
    select_other_menu = 2,
    accept = 3,
    accept_other_menu = 4
}

public enum teamPositionStyle
{
    defaultStyle = 0,
    columnStyle = 1
}
