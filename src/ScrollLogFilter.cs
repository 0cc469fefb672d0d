/*
 * Turns the filter toggles into the list of hidden log types that ScrollLogSpawner uses. Start
 * collects each FilterLogParameter among container's direct children and registers OnFilterUpdate
 * with it, so any toggle change rebuilds the list of types whose toggle is off. The master toggle
 * turns filtering off by passing null, which shows every type, and back on by recomputing.
 * FiltersMenu swaps visibility between the log list and the filter list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScrollLogFilter : MonoBehaviour
{
    [SerializeField]
    private ScrollLogSpawner logSpawner;

    [SerializeField]
    private Transform container;

    [SerializeField]
    private Toggle toggleEnableFilters;

    [SerializeField]
    private CanvasGroup logList;
    [SerializeField]
    private CanvasGroup filtersList;

    List<FilterLogParameter> filters = new List<FilterLogParameter>();

    private bool m_filtersEnabled = true;
    private bool m_filtersMenu;

    void Start()
    {
        for (int i = 0; i < container.childCount; i++)
        {
            FilterLogParameter filter;
            if (container.GetChild(i).TryGetComponent<FilterLogParameter>(out filter))
            {
                filters.Add(filter);
            }
        }

        for (int i = 0; i < filters.Count; i++)
        {
            filters[i].Init(OnFilterUpdate);
        }

        // Starts on the log list, with the filter panel hidden and not interactive.
        FiltersMenu = false;

        // Start does not call UpdateFilters, so toggles that begin off take effect only after the
        // first change.
        toggleEnableFilters.onValueChanged.AddListener(EnableFilters);
    }

    public void UpdateFilters()
    {
        // While filtering is off, toggle changes are ignored. The current toggle states are
        // applied when it is turned back on.
        if(!FiltersEnabled)
        {
            return;
        }
        var typesToHide = new List<LogType>();
        for (int i = 0; i < filters.Count; i++)
        {
            if (!filters[i].Value)
            {
                typesToHide.Add(filters[i].LogType);
            }
        }
        logSpawner.UpdateTypeToHide(typesToHide);
    }

    void OnFilterUpdate()
    {
        UpdateFilters();
    }

    bool FiltersEnabled
    {
        get
        {
            return this.m_filtersEnabled;
        }
        set
        {
            this.m_filtersEnabled = value;
            if(this.m_filtersEnabled)
            {
                UpdateFilters();
            }
            else
            {
                logSpawner.UpdateTypeToHide(null);
            }
        }
    }

    public void EnableFilters(bool value)
    {
        FiltersEnabled = value;
    }


    public bool FiltersMenu
    {
        get
        {
            return m_filtersMenu;
        }
        set
        {
            m_filtersMenu = value;
            logList.AlphaAndRaycastAndInteractiveToggle(!m_filtersMenu);
            filtersList.AlphaAndRaycastAndInteractiveToggle(m_filtersMenu);
        }
    }

    public void ShowFilterSettings()
    {
        FiltersMenu = !FiltersMenu;
    }
}
