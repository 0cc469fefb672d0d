/*
 * Hands out names from two inspector lists, one for players and one for teams, with no repeats
 * until a list is used up. Start must run first: it loads the randomize flag from PlayerPrefs,
 * allocates one occupied flag per name and picks three random starting offsets per list. The
 * static accessors route through the single instance, and onSync is raised after the flag loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DefaultGameNames : MonoBehaviour {
    public static DefaultGameNames instance;

    [SerializeField] List<string> names;
    private bool[] OccupiedNames;
    int[] randomIndex = new int[3];

    [SerializeField] List<string> team_names;
    private bool[] OccupiedNames_team;
    int[] randomIndex_team = new int[3];

    public static Action onSync;

    private static int m_isRandomNames = 0;
    private const string IS_RANDOM_NAMES_KEY = "IS_RANDOM_NAMES_KEY";

    /// <summary>
    /// A newer instance destroys the previous component and replaces it, so the statics use the
    /// last one awakened.
    /// </summary>
    private void Awake() {
        if (instance != null) {
            Destroy(instance);
        }
        instance = this;
    }
    private void Start() {
        LoadKeyData();
        OccupiedNames = new bool[names.Count];
        for (int i = 0; i < OccupiedNames.Length; i++) {
            OccupiedNames[i] = false;
        }
        for (int i = 0; i < randomIndex.Length; i++) {
            randomIndex[i] = UnityEngine.Random.Range(0, names.Count);
        }

        OccupiedNames_team = new bool[team_names.Count];
        for (int i = 0; i < OccupiedNames_team.Length; i++) {
            OccupiedNames_team[i] = false;
        }
        for (int i = 0; i < randomIndex_team.Length; i++) {
            randomIndex_team[i] = UnityEngine.Random.Range(0, team_names.Count);
        }
    }

    public static string GetName() {
        return instance.getName();
    }

    private string getName() {
        if (names.Count == 0) {
            return "unknown";
        }
        // Scans from one of three random starts up to twice the list length, wrapping by
        // subtracting Count. For example, with 5 names and a start of 3 it checks 3, 4, 0, 1, 2
        // and onward, so every name is visited.
        for (int i = randomIndex[UnityEngine.Random.Range(0, randomIndex.Length)]; i < OccupiedNames.Length * 2; i++) {
            int index;
            if (i >= names.Count) {
                index = i - names.Count;
            } else {
                index = i;
            }
            if (!OccupiedNames[index]) {
                OccupiedNames[index] = true;
                return names[index];
            }
        }
        // When all names are taken, the flags are cleared and the call repeats, and the repeat
        // succeeds on the first free slot.
        for (int i = 0; i < OccupiedNames.Length; i++) {
            OccupiedNames[i] = false;
        }
        return getName();
    }

    private string getNameTeam() {
        if (team_names.Count == 0) {
            return "unknown";
        }
        for (int i = randomIndex_team[UnityEngine.Random.Range(0, randomIndex_team.Length)]; i < OccupiedNames_team.Length * 2; i++) {
            int index;
            if (i >= team_names.Count) {
                index = i - team_names.Count;
            } else {
                index = i;
            }
            if (!OccupiedNames_team[index]) {
                OccupiedNames_team[index] = true;
                return team_names[index];
            }
        }
        for (int i = 0; i < OccupiedNames_team.Length; i++) {
            OccupiedNames_team[i] = false;
        }
        return getNameTeam();
    }

    public static string GetTeamName() {
        return instance.getNameTeam();
    }



    #region for Q&M - hide admin name and ID

    private void LoadKeyData() {
        if (PlayerPrefs.HasKey(IS_RANDOM_NAMES_KEY)) {
            m_isRandomNames = PlayerPrefs.GetInt(IS_RANDOM_NAMES_KEY);
        } else {
            // With no saved key the default is 1, so names are randomized.
            m_isRandomNames = 1;
        }
        onSync?.Invoke();
    }

    public static bool ShouldRandomizeName {
        get {
            if (m_isRandomNames == 1)
                return true;
            else
                return false;
        }
    }

    public static int IsRandomNames {
        get {
            return m_isRandomNames;
        }
        // Setting the value also saves it to PlayerPrefs; only 1 makes ShouldRandomizeName true.
        set {
            m_isRandomNames = value;
            PlayerPrefs.SetInt(IS_RANDOM_NAMES_KEY, m_isRandomNames);
        }
    }
    #endregion
}
