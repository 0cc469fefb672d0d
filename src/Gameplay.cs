/*
 * Holds the match roster for the scene in static lists of players, extra devices and four teams,
 * and keeps the spawner UI in step with those lists. Headbands come in through PutPlayerToGame or
 * PutPlayersToGame and become Player objects. If a band is already on the roster, it is relinked
 * to the existing player; otherwise the new player is added, given UI and announced through
 * onPlayerAdd. Awake builds the teams, and Start names them one frame later. The lookups are
 * static, so callers can use them without the instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gameplay : MonoBehaviour
{
    /// <summary>
    /// Points to the most recently awakened Gameplay component.
    /// </summary>
    public static Gameplay instance;

    [Header("Spawners")]
    [SerializeField] private PlayerSpawner playerSpawner;
    [SerializeField] private PlayerSpawnerUI playerSpawnerUI;

    [Header("Team spawner")]
    [SerializeField] private GameMenuSpawner gameMenuSpawner;

    [Header("Final statistic menu")]
    [SerializeField] private FinalStatisticMenu finalStatistic;

    [Header("Additional device spawner")]
    [SerializeField] private AdditionalSpawner additionalSpawner;

    /// <summary>
    /// The backing list is static, so players outlive this component, and nothing here clears it,
    /// unlike teams.
    /// </summary>
    [HideInInspector] public static List<Player> playersList
    {
        get { return m_playerList; }
        set { m_playerList = value; }
    }
    private static List<Player> m_playerList = new List<Player>();
    [HideInInspector] public static List<AdditionalDevice> additionallist = new List<AdditionalDevice>();
    [HideInInspector] public static List<Team> teams = new List<Team>();

    public System.Action<Player> onPlayerAdd;

    private void Awake()
    {
        // Destroy removes only the older component, not its GameObject, and the assignment after
        // it runs every time, whether or not an older instance existed.
        if (instance != null)
            Destroy(instance); instance = this;
        InitializeTeams();
    }

    private IEnumerator Start()
    {
        // Yields one frame, so naming happens after Awake has already built the four teams.
        yield return null;
        for (int i = 0; i < 4; i++)
        {
            // Assumes teams holds at least four entries, as InitializeTeams creates them.
            teams[i].name = DefaultGameNames.GetTeamName();
            teams[i].avatar = SpawnerSettings.GetDefaultAvatarTeam(i);
        }
    }

    [ContextMenu("Debug teams")]
    public void DebugTest()
    {
        var teams = Gameplay.teams;
        var spawner = Gameplay.instance.gameMenuSpawner;
    }

    public void PutPlayerToGame(HeadBand band)
    {
        Player player = PlayerSpawner.CreatePlayer(band);

        // Duplicates are detected by headband id, but the relink loop matches Player.id against
        // band.id. If no id matches, the band is not linked and no player is added.
        if (HavePlayer(player))
        {
            Debug.Log($"We have this player {band.admin_id}");
            foreach (var item in playersList)
            {
                if (item.id == band.id)
                {
                    item.headband = band;
                    Debug.Log($"We linked this band to player");
                    item.headband.OnHeadbandUpdate?.Invoke();
                    return;
                }
            }
            Debug.Log($"We don'tlink this band to player WHAT???");
            return;
        }

        playersList.Add(player);
        playerSpawnerUI.SpawnPlayerUI(player);
        onPlayerAdd?.Invoke(player);
    }

    private void SetLinkTo(Player player, HeadBand band)
    {
        player.headband = band;
    }

    public void DeletePlayerFromGame(HeadBand band)
    {
        // Searches by headband id; an unknown band leaves the roster and UI untouched.
        var player = GetPlayerByID(band.id);
        if (player == null)
        {
            return;
        }

        playerSpawnerUI.RemovePlayerUI(player);
        playersList.Remove(player);
    }

    public void DeletePlayerFromGame(Player player)
    {
        if (player == null)
        {
            return;
        }

        playerSpawnerUI.RemovePlayerUI(player);
        playersList.Remove(player);
    }

    private bool HavePlayer(Player player)
    {
        foreach (Player _player in playersList)
        {
            // Every player on the roster, and the candidate, must have a non-null headband.
            if (_player.headband.id == player.headband.id)
            {
                return true;
            }
        }
        return false;
    }

    public void PutPlayersToGame(List<HeadBand> bands)
    {
        foreach (HeadBand band in bands)
        {
            PutPlayerToGame(band);
        }
    }

    /// <summary>
    /// Returns the first player whose headband id matches, or null if none does.
    /// </summary>
    public static Player GetPlayerByID(byte id)
    {
        foreach (var player in playersList)
        {
            if (player.headband.id == id)
                return player;
        }
        return null;
    }

    public static Player GetPlayerByAdminID(byte id)
    {
        foreach (var player in playersList)
        {
            if (player.headband.admin_id == id)
                return player;
        }
        return null;
    }

    public static AdditionalDevice GetDeviceByID(byte id)
    {
        foreach (var device in additionallist)
        {
            if (device.id == id)
                return device;
        }
        return null;
    }

    public void ShowFinalStatistic()
    {
        finalStatistic.ShowFinalStatistic(playersList);
    }

    private void InitializeTeams()
    {
        teams.Clear();
        for (int i = 0; i < 4; i++)
        {
            teams.Add(new Team(i));
        }

        // gameMenuSpawner must already be assigned when Awake runs. More than four UI teams would
        // index past the end of teams.
        var teamsUI = gameMenuSpawner.Teams;

        for (int i = 0; i < teamsUI.Length; i++)
        {
            teamsUI[i].InitializeTeam(teams[i]);
        }
    }

    public void PutAdditionalInGame(AdditionalDevice device)
    {
        // Devices are deduplicated by uid, while GetDeviceByID searches by id.
        if (HaveAdditional(device))
        {
            return;
        }

        additionallist.Add(device);

        // Only ControlPoint devices get spawned UI; other devices are just stored.
        if (device is ControlPoint)
        {
            var controlpoint = device as ControlPoint;
            additionalSpawner.SpawnControlPoint(controlpoint);
        }
    }

    public void DeleteAdditionalFromGame(AdditionalDevice device)
    {
        if (device is ControlPoint)
        {
            var controlpoint = device as ControlPoint;
            additionalSpawner.DeleteControlPoint(controlpoint);
        }
        // Removes by reference, so a device that is not in the list changes nothing.
        additionallist.Remove(device);
    }

    private bool HaveAdditional(AdditionalDevice device)
    {
        for (int i = 0; i < additionallist.Count; i++)
        {
            if (additionallist[i].uid == device.uid)
                return true;
        }
        return false;
    }
}
