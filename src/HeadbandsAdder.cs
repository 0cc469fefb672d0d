/*
 * Holds the registry of known headbands and their list rows, reachable through the static
 * instance. AddHeadband ignores a uid already present, then creates and initialises a row, links
 * master and slave bands whichever arrives first, reorders rows by admin_id and recolours them.
 * DeleteHeadband and DeleteAll undo this. The up and down arrows from ArrowSwitcher walk the
 * selection through player rows in that order, and the countHeadbands label follows the size of
 * the band list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeadbandsAdder : MonoBehaviour
{
    public static HeadbandsAdder instance;

    [SerializeField] private Transform headbandsContainer;
    [SerializeField] private HeadbandUI bandPrefab;
    [SerializeField] private Text countHeadbands;

    [SerializeField] private HeadBandConfiguration bandConfiguration;

    #region ArrowSwitcher

    [Header("Arrow switcher")]
    [SerializeField] private ArrowSwitcher arrowSwitcher;
    [SerializeField] private ScrollRect bandScroll;

    #endregion

    /// <summary>
    /// Rows in display order; SortBandsByID keeps this list and the container's sibling order
    /// identical.
    /// </summary>
    [HideInInspector] public List<HeadbandUI> allHeadbandsUI = new List<HeadbandUI>();

    void Awake()
    {
        if (instance != null)
        {
            Destroy(instance);
        }

        instance = this;
    }

    void Start()
    {
        // onDown steps forward through the rows and onUp steps backward; the event's bool chooses
        // between adding to the selection and replacing it.
        arrowSwitcher.onDown += (msg) => { SelectArrowBand(msg, true); };
        arrowSwitcher.onUp += (msg) => { SelectArrowBand(msg, false); };
    }

    void SelectArrowBand(bool flag, bool next)
    {
        // Acts only while the configurator window is open and at least one player band exists. The
        // player check also keeps the search loop below from hunting for a player that is not
        // there.
        if (allHeadBands.Count == 0 || MenuPanelSwitcher.window != WindowOpen.Configurator)
        {
            return;
        }

        //----------------------------------
        bool playerHeadbandFlag = false;

        foreach (var b in allHeadBands)
        {
            if (b.type == (int) TypeTagger.Player)
            {
                playerHeadbandFlag = true;
                break;
            }
        }

        if (playerHeadbandFlag == false)
        {
            return; //Если нет игроков
        }

        //----------------------------------

        HeadBand target = null;
        // Stepping starts from the most recently selected band, or from the first row when nothing
        // is selected.
        var selectedHeadbands = bandConfiguration.selectedHeadbands;
        //Select last in list
        if (selectedHeadbands.Count != 0)
        {
            target = selectedHeadbands[selectedHeadbands.Count - 1];
        }

        int index = 0;

        int breakCount = 0;
        // Steps one row at a time, wrapping around, until a player band is reached, skipping other
        // device types; breakCount stops the search after 200 tries. Example with rows P1, S, P3
        // and P3 selected last: next gives index 3, wrapped to 0 (P1); previous gives 1 (S), then
        // 0 (P1). A band whose row is not in the list gives IndexOf -1, so next starts at 0 and
        // previous at the last row.
        do
        {
            breakCount++;

            if (breakCount == 200)
            {
                return;
            }

            if (target != null)
            {
                if (next == true)
                {
                    index = allHeadbandsUI.IndexOf(target.bandUI) + 1;

                    if (index >= allHeadbandsUI.Count)
                    {
                        index = 0;
                    }
                }
                else
                {
                    index = allHeadbandsUI.IndexOf(target.bandUI) - 1;

                    if (index < 0)
                    {
                        index = allHeadbandsUI.Count - 1;
                    }
                }
            }
            else
            {
                index = 0;
            }

            target = allHeadbandsUI[index].band;
        } while (target == null || target.type != (int) TypeTagger.Player);

        if (flag) //Flag for add or replace
        {
            bandConfiguration.AddHeadBandSelected(allHeadbandsUI[index].band);
        }
        else
        {
            bandConfiguration.SelectHeadband(allHeadbandsUI[index].band, false);
        }

        // Scrolls just far enough to bring the chosen row into view.
        ScrollDeviceAdaptive.Adaptive(bandScroll, allHeadbandsUI[index]);
    }

    private List<HeadBand> m_allHeadBands = new List<HeadBand>();
    /// <summary>
    /// Reading the property also rewrites the counter label, so every access refreshes it.
    /// </summary>
    [HideInInspector]
    public List<HeadBand> allHeadBands { 
        get
        {
            countHeadbands.text = m_allHeadBands.Count.ToString();
            return m_allHeadBands;
        }
        set
        {
            m_allHeadBands = value;
            countHeadbands.text = m_allHeadBands.Count.ToString();
        }
    }

    
    /// <summary>
    /// Удаление всего
    /// </summary>
    public void DeleteAll()
    {
        for (int i = 0; i < allHeadBands.Count; i++, i--)
        {
            allHeadBands[i].Delete();
        }

        allHeadBands.Clear();
        allHeadbandsUI.Clear();

        foreach (Transform c in headbandsContainer)
        {
            Destroy(c.gameObject);
        }
    }

    /// <summary>
    /// Добавление хэдбанды
    /// </summary>
    public void AddHeadband(HeadBand band)
    {
        if (AlreadyHave(band))
        {
            return;
        }

        // The getter writes the label before Add runs, so the count is written again afterwards.
        allHeadBands.Add(band);
        countHeadbands.text = m_allHeadBands.Count.ToString();

        // Init must run before CheckForMasterSlave, because the onMasterSlaveUpdate calls there
        // reach this row's handlers. Sorting and recolouring come last, since colours depend on
        // final positions.
        HeadbandUI bandUI = Instantiate(bandPrefab, headbandsContainer);
        bandUI.Init(band);
        allHeadbandsUI.Add(bandUI);

        CheckForMasterSlave(band);

        SortBandsByID();


        RecolorBackgroundAllBandsUI();
    }

    /// <summary>
    /// Links a pair in either arrival order. A type 1 band resolves its slaveUid against bands
    /// already registered, and an arriving MasterSlave band looks for the player whose slaveUid
    /// equals its uid. Both sides get references and both fire onMasterSlaveUpdate so their rows
    /// redraw. A side not yet registered is linked when it arrives.
    /// </summary>
    void CheckForMasterSlave(HeadBand band)
    {
        if (band.type == 1)
        //player band
        {
            if (band.slaveUid != 0)
            {
                var slave = GetHeadbandByUID(band.slaveUid);

                if (slave != null)
                {
                    band.slave = slave;
                    slave.master = band;

                    band.onMasterSlaveUpdate?.Invoke();
                    slave.onMasterSlaveUpdate?.Invoke();
                }
            }
        }
        else
        //slave band
        {
            if (band.type == (int) TypeTagger.MasterSlave)
            {
                foreach (var b in allHeadBands)
                {
                    if (b.type == (int) TypeTagger.Player && b.slaveUid == band.uid)
                    {
                        b.slave = band;
                        band.master = b;

                        band.onMasterSlaveUpdate?.Invoke();
                        b.onMasterSlaveUpdate?.Invoke();
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// List.Sort is not stable, so rows with equal admin_id can come out in either order.
    /// </summary>
    public void SortBandsByID()
    {
        allHeadbandsUI.Sort((HeadbandUI a, HeadbandUI b) =>
        {
            return a.band.admin_id.CompareTo(b.band.admin_id);
        });

        // Sibling index is set to list index so the container shows the rows in sorted order.
        for (int i = 0; i < allHeadbandsUI.Count; i++)
        {
            allHeadbandsUI[i].transform.SetSiblingIndex(i);
        }
    }

    /// <summary>
    /// Bands are identified by uid, not by reference.
    /// </summary>
    private bool AlreadyHave(HeadBand band)
    {
        foreach (var b in allHeadBands)
        {
            if (b.uid == band.uid)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The same uid test for any Device, so devices of other kinds can be checked against the
    /// registry.
    /// </summary>
    public bool AlreadyHave(Device band)
    {
        foreach (var b in allHeadBands)
        {
            if (b.uid == band.uid)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The loop stops right after removing the row, because the foreach cannot continue over a list
    /// changed during iteration. Only the first row for the band is destroyed.
    /// </summary>
    public void DeleteHeadband(HeadBand band)
    {
        allHeadBands.Remove(band);
        countHeadbands.text = m_allHeadBands.Count.ToString();

        foreach (var u in allHeadbandsUI)
        {
            if (u.band == band)
            {
                Destroy(u.gameObject);

                allHeadbandsUI.Remove(u);
                break;
            }
        }
    }

    public void SetAllSelect(bool flag)
    {
        for (var i = 0; i < allHeadbandsUI.Count; i++)
        {
            allHeadbandsUI[i].SetSelect(flag);
        }
    }

    /// <summary>
    /// Rows are matched by uid against the container's children, so every row for that device gets
    /// the flag.
    /// </summary>
    public void SetErrorTo(HeadBand band, bool flag)
    {
        try
        {
            for (var i = 0; i < headbandsContainer.childCount; i++)
            {
                if (headbandsContainer.GetChild(i).GetComponent<HeadbandUI>().band.uid == band.uid)
                {
                    headbandsContainer.GetChild(i).GetComponent<HeadbandUI>().SetError(flag);
                }
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// MasterSlave rows are skipped and do not advance the colour index, so the alternation over
    /// the remaining rows stays unbroken: rows P, S, P get indices 0 and 1.
    /// </summary>
    public void RecolorBackgroundAllBandsUI()
    {
        int index = 0;
        for (int i = 0; i < allHeadbandsUI.Count; i++)
        {
            if (allHeadbandsUI[i].band.type != (int) TypeTagger.MasterSlave)
            {
                allHeadbandsUI[i].UpdateEvenColor(index);
                index++;
            }
        }
    }

    /// <summary>
    /// Each of these lookups scans the band list and returns the first match, or null.
    /// </summary>
    public HeadBand GetHeadbandByAdminID(int id)
    {
        foreach (var b in allHeadBands)
        {
            if (b.admin_id == id)
            {
                return b;
            }
        }

        return null;
    }

    public HeadBand GetHeadbandByID(int id)
    {
        foreach (var b in allHeadBands)
        {
            if (b.id == id)
            {
                return b;
            }
        }

        return null;
    }

    public HeadBand GetHeadbandByUID(uint UID)
    {
        foreach (var b in allHeadBands)
        {
            if (b.uid == UID)
            {
                return b;
            }
        }

        return null;
    }
}
