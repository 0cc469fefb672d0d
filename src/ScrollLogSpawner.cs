/*
 * Holds every added log and feeds the visible ones to two virtualized ScrollViews. AllData keeps
 * all entries, oldest first. Data is the filtered list, newest first, and both views count and
 * render it through ItemCount and updateFunc. AddLog and UpdateDataToShow keep Data in step with
 * typesToHide, and each change calls UpdateScrolls. Once AllData reaches 1000 entries, it is
 * trimmed to the newest 500.
 */
using UnityEngine;
using AillieoUtils;
using System.Collections.Generic;
using System;

public class ScrollLogSpawner : MonoBehaviour
{
    [SerializeField]
    private GameMenuLogSpawner gameMenuLogSpawner;
    [SerializeField]
    private ToggleSwitchImage lockButton;
    [SerializeField]
    private ScrollView scrollView;

    [SerializeField]
    private CanvasGroup scrollBar;

    /// <summary>
    /// When true, Update holds the main view's verticalNormalizedPosition at 1 every frame, and the
    /// scroll bar is hidden.
    /// </summary>
    private bool enableDownLock = false;

    [SerializeField]
    private ScrollView scrollViewGame;

//---------------------------------

    [Header("All scriptable logs")]
    [SerializeField]
    private List<ScrollLogData> scrollLogDatas;

    /// <summary>
    /// The filtered, newest-first list the views read; indexes passed to updateFunc refer to it.
    /// </summary>
    List<DefaultScrollLogData> Data = new List<DefaultScrollLogData>();
    /// <summary>
    /// Every accepted log in arrival order, oldest first. Data is rebuilt from it.
    /// </summary>
    List<DefaultScrollLogData> AllData = new List<DefaultScrollLogData>();

//---------------------------------
    List<LogType> typesToHide = new List<LogType>();

    public List<LogType> TypesToHide
    {
        get
        {
            return typesToHide;
        }
    }

    public void UpdateTypeToHide(List<LogType> typesToHide)
    {
        if(typesToHide == null)
        {
            // A null list means hide nothing. Replacing it with an empty list gives the Contains
            // calls in this class a list to search.
            typesToHide = new List<LogType>();
        }
        this.typesToHide = typesToHide;
        UpdateDataToShow();
    }

    //Лог изменения типов фильтров
    public void UpdateDataToShow()
    {
        Data.Clear();
        for (int i = 0; i < AllData.Count; i++)
        {
            if (!typesToHide.Contains(AllData[i].gameLog.type))
            {
                // Inserting each kept entry at the front reverses AllData's order, so Data ends
                // newest first; for example, A, B, C with B hidden gives C, A.
                Data.Insert(0, AllData[i]);
            }
        }
        UpdateScrolls();
    }

    void Start()
    {
        // Both views share one count and one fill function, so they show the same filtered list.
        scrollView.SetUpdateFunc(this.updateFunc);
        scrollView.SetItemCountFunc(ItemCount);

        scrollViewGame.SetUpdateFunc(this.updateFunc);
        scrollViewGame.SetItemCountFunc(ItemCount);


        lockButton.Value = false;
        lockButton.onValueChanged += OnLockLogs;
        // Applies the unlocked state once, so the scroll bar starts visible, matching
        // lockButton.Value.
        OnLockLogs(false);
    }

    void OnLockLogs(bool value)
    {
        enableDownLock = value;
        scrollBar.AlphaAndRaycastAndInteractiveToggle(!enableDownLock);
    }

    void UpdateScrolls()
    {
        scrollView.UpdateData(false);
        scrollViewGame.UpdateData(false);
    }

    private int ItemCount()
    {
        return Data.Count;
    }

    /// <summary>
    /// Called by both views to fill a row. An index at or past Data.Count leaves that row as it
    /// was. The row must carry a ScrollLog component.
    /// </summary>
    private void updateFunc(int index, RectTransform item)
    {
        //-----------------------------------
        if (index >= Data.Count)
            return;
        //-----------------------------------
        var data = Data[index];
        //-------------------
        var scrollLogToFill = item.GetComponent<ScrollLog>();

        item.gameObject.SetActive(true);

        scrollLogToFill.Fill(data);
        scrollLogToFill.SetBackground(index);
    }

    public void AddLog(GameLog gameLog)
    {
        // A new entry goes to the end of AllData and, unless its type is hidden, to the front of
        // Data, matching the order UpdateDataToShow builds.
        DefaultScrollLogData updatedInfo = new DefaultScrollLogData();

        updatedInfo.gameLog = ConvertGameLog(gameLog);
        updatedInfo.typeData = GetDataType(gameLog.type);

        // A type with no ScrollLogData in scrollLogDatas is dropped without being stored or shown.
        if (updatedInfo.typeData == null)
        {
            return;
        }
        AllData.Add(updatedInfo);
        //------------------------------
        if (!typesToHide.Contains(updatedInfo.gameLog.type))
        {
            Data.Insert(0, updatedInfo);
        }

        UpdateScrolls();
        //-----------------------------------------------------
        CheckLogStackOverflow();
    }

    void Update()
    {
        if (enableDownLock)
        {
            scrollView.verticalNormalizedPosition = 1f;
        }
        // The in-game view is held at position 1 every frame, whatever the lock toggle says.
        scrollViewGame.verticalNormalizedPosition = 1f;
    }

    void CheckLogStackOverflow()
    {
        if (AllData.Count >= 1000)
        {
            Debug.Log(string.Format("Logs UI Count = {0}", AllData.Count));
            // Removes the oldest entries and keeps the last 500; at exactly 1000 entries, this
            // drops indexes 0 to 499. Data is then rebuilt, since it may still hold removed
            // entries.
            AllData.RemoveRange(0, AllData.Count - 500);
            Debug.Log(string.Format("Clear Logs UI Count = {0}", AllData.Count));
            UpdateDataToShow();
        }
    }

    public void DeleteAllLogs()
    {
        Data.Clear();
        AllData.Clear();
        UpdateScrolls();
    }

    /// <summary>
    /// A linear search in which the first ScrollLogData with a matching type wins. Null means the
    /// type has no display data.
    /// </summary>
    public ScrollLogData GetDataType(LogType type)
    {
        for (int i = 0; i < scrollLogDatas.Count; i++)
        {
            if (scrollLogDatas[i].type == type)
            {
                return scrollLogDatas[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Flattens a GameLog into display data. Player names, avatars and teams are copied only when
    /// that player is set. A control point gets a fixed Russian label followed by its id, and the
    /// time becomes an HH:mm:ss string.
    /// </summary>
    public static GameLogData ConvertGameLog(GameLog log)
    {
        GameLogData updatedGameLog = new GameLogData();
        if (log.player_1 != null)
        {
            updatedGameLog.player_1_name = log.player_1.profile.name;
            updatedGameLog.player_1_avatar = log.player_1.profile.avatar;
            updatedGameLog.player_1_team = log.player_1.team;
        }

        if (log.player_2 != null)
        {
            updatedGameLog.player_2_name = log.player_2.profile.name;
            updatedGameLog.player_2_avatar = log.player_2.profile.avatar;
            updatedGameLog.player_2_team = log.player_2.team;
        }

        if (log.cp != null)
        {
            updatedGameLog.controlPoint_name = "Контрольная точка " + log.cp.controlPoint.id;
            // For control point logs, intValue_1 carries the colour passed to
            // CreateLogControlPoint, stored here as the team.
            updatedGameLog.controlPoint_team = log.intValue_1;
        }
        updatedGameLog.type = log.type;
        updatedGameLog.value = log.value;
        updatedGameLog.value_1 = log.value_1;
        updatedGameLog.value_2 = log.value_2;
        updatedGameLog.time = log.time.ToString("HH:mm:ss");

        return updatedGameLog;
    }

    public ScrollLogSpawner()
    {
    }
}
