/*
 * Keeps two tagger lists: SelectedBandsTaggers, whose entries each get a row in
 * SelectedBandsTaggersUI, for the taggers of currently selected headbands, and AllTaggers for the
 * taggers of every registered headband. UpdateTaggers brings the first list in line with
 * HeadBandConfiguration.selectedHeadbands, dropping taggers whose band left the selection and
 * adding those of selected bands. Left and right arrows move the selection across the rows.
 * Taggers are compared by uid throughout.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TaggerAdder : MonoBehaviour
{
    public static TaggerAdder instance;

    [SerializeField] private Transform taggersContainer;
    [SerializeField] private TaggerUI tagPrefab;
    [SerializeField] private Text countTaggers;

    [SerializeField] private HeadbandsAdder headbandsAdder;
    [SerializeField] private HeadBandConfiguration headBandConfiguration;

    #region UI

    [Header("Arrow switcher")]
    [SerializeField] private ArrowSwitcher arrowSwitcher;
    [SerializeField] private ScrollRect tagScroll;

    #endregion

    /// <summary>
    /// Assigning a whole new list rewrites the counter, but adding or removing through the getter
    /// does not; elsewhere the counter is written from AllTaggers' size.
    /// </summary>
    private List<Tagger> m_selectedTaggers = new List<Tagger>();
    public List<Tagger> SelectedBandsTaggers
    {
        get
        {
            return m_selectedTaggers;
        }
        set
        {
            m_selectedTaggers = value;
            countTaggers.text = m_selectedTaggers.Count.ToString();
        }
    }

    /// <summary>
    /// Parallel to SelectedBandsTaggers: AddTagger appends to both, so index i in each refers to
    /// the same tagger unless one list is changed on its own.
    /// </summary>
    public List<TaggerUI> SelectedBandsTaggersUI = new List<TaggerUI>();

    private List<Tagger> m_allTaggers = new List<Tagger>();
    public List<Tagger> AllTaggers
    {
        get
        {
            return m_allTaggers;
        }
        set
        {
            m_allTaggers = value;
            countTaggers.text = m_allTaggers.Count.ToString();
        }
    }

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
        // onRight steps forward and onLeft backward; the bool decides between adding to the
        // selection and replacing it.
        arrowSwitcher.onRight += (msg) => { SelectArrowBand(msg, true); };
        arrowSwitcher.onLeft += (msg) => { SelectArrowBand(msg, false); };
    }


    void SelectArrowBand(bool flag, bool next)
    {
        if (SelectedBandsTaggersUI.Count == 0 || MenuPanelSwitcher.window != WindowOpen.Configurator)
        {
            return;
        }

        // Stepping starts from the first row in selected status, or from the first row if none is
        // selected.
        TaggerUI target = null;
        //Find current selected
        foreach (var tgr in SelectedBandsTaggersUI)
        {
            if (tgr.status == TaggerUI.Status.selected)
            {
                target = tgr;
                break;
            }
        }

        int index;
        // Wraps at both ends: with three rows and the current one at index 2, next gives 0 and
        // previous gives 1.
        if (target != null)
        {
            if (next == true)
            {
                index = SelectedBandsTaggersUI.IndexOf(target) + 1;

                if (index >= SelectedBandsTaggersUI.Count)
                {
                    index = 0;
                }
            }
            else
            {
                index = SelectedBandsTaggersUI.IndexOf(target) - 1;

                if (index < 0)
                {
                    index = SelectedBandsTaggersUI.Count - 1;
                }
            }
        }
        else
        {
            index = 0;
        }
        
        if (index >= SelectedBandsTaggersUI.Count) //Если нету то ничего не делаем
        {
            return;
        }
        
        // Either way the row is marked selected and then scrolled into view.
        if (flag == true) //Flag for add or replace
        {
            TaggerConfiguration.instance.AddTaggerSelected(SelectedBandsTaggersUI[index].tager);
            SelectedBandsTaggersUI[index].SetSelect(true);
        }
        else
        {
            TaggerConfiguration.instance.SelectTager(SelectedBandsTaggersUI[index].tager, true);
            SelectedBandsTaggersUI[index].SetSelect(true);
        }

        ScrollDeviceAdaptive.Adaptive(tagScroll, SelectedBandsTaggersUI[index]);
    }


    /// <summary>
    /// Ignores null and any tagger whose uid is already listed; each accepted tagger gets its own
    /// row under taggersContainer.
    /// </summary>
    public void AddTagger(Tagger tag)
    {
        if (tag == null || Contains(tag))
        {
            return;
        }

        SelectedBandsTaggers.Add(tag);
        TaggerUI tagUI = Instantiate(tagPrefab, taggersContainer);
        tagUI.Init(tag);
        SelectedBandsTaggersUI.Add(tagUI);
    }

    /// <summary>
    /// Adds to AllTaggers only, with no row, and refreshes the counter.
    /// </summary>
    public void AddAllTaggers(Tagger tag)
    {
        if (tag == null || ContainsAll(tag))
        {
            return;
        }

        AllTaggers.Add(tag);
        countTaggers.text = m_allTaggers.Count.ToString();
    }

    private bool Contains(Tagger tag)
    {
        foreach (var b in SelectedBandsTaggers)
        {
            if (b.uid == tag.uid)
            {
                return true;
            }
        }

        return false;
    }

    private bool ContainsAll(Tagger tag)
    {
        foreach (var b in AllTaggers)
        {
            if (b.uid == tag.uid)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the object stored in AllTaggers with the same uid, which may be a different instance
    /// from the argument.
    /// </summary>
    public Tagger GetThisTagger(Tagger tag)
    {
        foreach (var b in AllTaggers)
        {
            if (b.uid == tag.uid)
            {
                return b;
            }
        }

        return null;
    }

    public void UpdateTaggers()
    {
        for (var i = 0; i < SelectedBandsTaggers.Count; i++)
        {
            // DeleteTagger removes the entry at i, so i is stepped back to examine the tagger that
            // moved into that slot. Example: with A and B listed and A's band deselected, A is
            // removed, i returns to 0, and B is checked next.
            if (SelectedBandsTaggers[i].currentBand == null ||
                headBandConfiguration.selectedHeadbands.Contains(SelectedBandsTaggers[i].currentBand) == false)
            {
                DeleteTagger(SelectedBandsTaggers[i]);
                i--;
                if (SelectedBandsTaggers.Count == 0)
                {
                    break;
                }
            }
        }

        // AddTaggers skips uids already present, so taggers kept above are not duplicated.
        foreach (var h in headBandConfiguration.selectedHeadbands)
        {
            AddTaggers(h.taggers);
        }

        // When TaggerConfiguration has no tagger selected, the tagger configuration panel is
        // hidden.
        if (TaggerConfiguration.instance.selectedTaggers.Count == 0)
        {
            ConfigurationMenuSwitcher.instance.HideTaggerConfiguration();
        }
    }

    /// <summary>
    /// Rebuilds AllTaggers from every registered headband; unlike AddAllTaggers, it does not check
    /// uids.
    /// </summary>
    public void UpdateAllTaggers()
    {
        AllTaggers.Clear();
        foreach (var i in headbandsAdder.allHeadBands)
        {
            foreach (var p in i.taggers)
            {
                AllTaggers.Add(p);
            }
        }

        countTaggers.text = m_allTaggers.Count.ToString();
    }

    public void AddTaggers(List<Tagger> taggers)
    {
        if (taggers != null)
        {
            foreach (var t in taggers)
            {
                if (!Contains(t))
                {
                    AddTagger(t);
                }
            }
        }
    }

    /// <summary>
    /// Clears the tagger list, destroys the rows and empties SelectedBandsTaggersUI.
    /// </summary>
    public void DeleteTaggers()
    {
        SelectedBandsTaggers.Clear();

        // Destroy takes effect at the end of the frame, so childCount stays steady while the loop
        // runs and every child is reached.
        for (var i = 0; i < taggersContainer.childCount; i++)
        {
            Destroy(taggersContainer.GetChild(i).gameObject);
        }

        SelectedBandsTaggersUI.Clear();
    }

    /// <summary>
    /// The data entry is removed by reference and the row is found by uid. The row is deselected
    /// before it is destroyed, and only the first matching row is removed.
    /// </summary>
    public void DeleteTagger(Tagger tag)
    {
        SelectedBandsTaggers.Remove(tag);

        for (var i = 0; i < SelectedBandsTaggersUI.Count; i++)
        {
            if (SelectedBandsTaggersUI[i].tager.uid == tag.uid)
            {
                SelectedBandsTaggersUI[i].SetSelect(false);
                Destroy(SelectedBandsTaggersUI[i].gameObject);
                SelectedBandsTaggersUI.RemoveAt(i);
                break;
            }
        }
    }

    public void DeleteAllTagger(Tagger tag)
    {
        AllTaggers.Remove(tag);

        countTaggers.text = m_allTaggers.Count.ToString();
        
    }

    /// <summary>
    /// Unlike DeleteTaggers, this destroys only the rows tracked in SelectedBandsTaggersUI rather
    /// than every child of the container.
    /// </summary>
    public void ClearTaggers()
    {
        SelectedBandsTaggers.Clear();
        for (int i = 0; i < SelectedBandsTaggersUI.Count; i++)
        {
            Destroy(SelectedBandsTaggersUI[i].gameObject);
        }

        SelectedBandsTaggersUI.Clear();
    }

    public void SetAllSelect(bool flag)
    {
        foreach (var t in SelectedBandsTaggersUI)
        {
            t.SetSelect(flag);
        }
    }

    /// <summary>
    /// Searches the selected list only, not AllTaggers.
    /// </summary>
    public Tagger GetTaggerByUid(uint uid)
    {
        foreach (var t in SelectedBandsTaggers)
        {
            if (t.uid == uid)
            {
                return t;
            }
        }

        return null;
    }

    public TaggerUI GetTaggerUIByUid(uint uid)
    {
        for (int i = 0; i < SelectedBandsTaggersUI.Count; i++)
        {
            var currentTag = SelectedBandsTaggersUI[i];
            if (currentTag.tager.uid == uid)
            {
                return currentTag;
            }
        }

        return null;
    }
}
