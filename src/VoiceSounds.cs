/*
 * Holds audio clips assigned in the inspector for game announcements. There are single clips for
 * bomb and round events, and grouped clips for bomb wins, team leads, VIP deaths, team wins,
 * last-time sounds, and control point and base captures. Each array starts with four empty slots,
 * and last_time_time holds four int values alongside last_sound.
 */
using UnityEngine;

public class VoiceSounds : MonoBehaviour
{
    public AudioClip bomb_defuse;
    public AudioClip bomb_explode;

    [Header("Round states")]
    public AudioClip game_start;
    public AudioClip round_start;
    public AudioClip round_pause;
    public AudioClip round_unPause, game_end;
    public AudioClip round_stop;
    public AudioClip mission_complete;

    [Header("Bomb sounds")]
    public AudioClip[] bomb_win = new AudioClip[4];

    [Header("Team Lead")]
    public AudioClip[] lead_tead = new AudioClip[4];

    [Header("VIP")]
    public AudioClip[] vip_dead = new AudioClip[4];
    [Header("Winners")]
    public AudioClip[] team_win = new AudioClip[4];

    [Header("Last time")]
    public AudioClip[] last_sound = new AudioClip[4];
    public int[] last_time_time = new int[4];

    [Header("CP")]
    public AudioClip[] cpCaptured = new AudioClip[4];

    [Header("Base")]
    public AudioClip[] baseCaptured = new AudioClip[4];
}
