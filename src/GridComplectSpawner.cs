/*
 * Manages the grid of GridComplect cards through a static instance, keeping one card per headband
 * uid. It also holds the current selection of devices, which can be headbands or taggers. A
 * selection is limited to one revision: currentSelectedRevision is -1 when nothing is selected.
 * Setting it shows or hides the version menu and the select-all buttons, and each selection change
 * pushes the revision to every card so that cards of other revisions are dimmed. The update
 * manager reads GetSelectedBands and GetSelectedTags to decide what to flash, and calls
 * AfterUpdate when flashing ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GridComplectSpawner : MonoBehaviour
{
    public static GridComplectSpawner instance;


    [SerializeField] private Transform container;
    [SerializeField] private GridComplect gridComplectPrefab;
    [SerializeField] private VersionGridMenu versionGridMenu;
    [SerializeField] private Button selectAllButton, unSelectAllButton, UpdateAllButton;
    private List<GridComplect> allComplects = new List<GridComplect>();

    /// <summary>
    /// Holds both headbands and taggers as Device. Cards add entries through OnSelect on select and
    /// remove them on deselect.
    /// </summary>
    private List<Device> Selected = new List<Device>();
	private int currentSelectedRevision_ = -1;
    /// <summary>
    /// -1 means no revision is chosen. Any other value enables the version menu buttons and the
    /// select-all and unselect-all buttons.
    /// </summary>
    public int currentSelectedRevision 
	{
		get => currentSelectedRevision_;
		set
		{
			bool cond = !(value == -1);
			currentSelectedRevision_ = value;
			versionGridMenu.ShowButtons(cond);
			Debug.Log(currentSelectedRevision);
			selectAllButton.gameObject.SetActive(cond);
            unSelectAllButton.gameObject.SetActive(cond);
        }
	}



    /// <summary>
    /// The newest Awake wins. An older instance has its component destroyed, not its GameObject.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
            Destroy(instance);
        instance = this;
    }


    /// <summary>
    /// Rebuilds the grid from scratch: existing cards are destroyed first, then one card is added
    /// per band.
    /// </summary>
    public void SpawnComplects(List<HeadBand> bands)
    {
        DeleteHeadbands();
        for (int i = 0; i < bands.Count; i++)
        {
            AddHeadband(bands[i]);
        }
    }

    void Start()
    {
        versionGridMenu.ShowButtons(false);
        selectAllButton.gameObject.SetActive(false);
        unSelectAllButton.gameObject.SetActive(false);
        UpdateAllButton.gameObject.SetActive(false);
    }
    #region Delete
    public void DeleteHeadbands()
    {
        for (int i = 0; i < allComplects.Count; i++)
        {
            Destroy(allComplects[i].gameObject);
        }
        allComplects.Clear();
    }
    #endregion

    #region Add
    /// <summary>
    /// Cards are matched by uid, so re-adding a known band only reactivates its existing card
    /// instead of creating a duplicate.
    /// </summary>
    public void AddHeadband(HeadBand band)
    {
        if (!AlreadyHaveBand(band))
        {
            GridComplect complect = Instantiate(gridComplectPrefab, container);
            complect.Init(band);
            complect.onSelectAction = OnSelect;
			complect.onSelectTag = OnSelect;
			allComplects.Add(complect);
        }
        else
        {
            for (int i = 0; i < allComplects.Count; i++)
            {
                if (allComplects[i].bandComplect.currentBand.uid == band.uid)
                {
                    allComplects[i].SetActive(true);
                }
            }
        }
        // Runs after every add, including the reactivate case, so the grid relayouts once the new
        // card exists.
        StartCoroutine(UpdateLayout());
    }


    
    /// <summary>
    /// Works like AddHeadband, but it sets the card's active state to flag (false by default) and
    /// skips the layout refresh.
    /// </summary>
    public void UndefinedBand(HeadBand band , bool flag = false)//по умолчанию деактивируем
    {
        if (!AlreadyHaveBand(band))
        {
            GridComplect complect = Instantiate(gridComplectPrefab, container);
            complect.Init(band);
            complect.onSelectAction = OnSelect;
			complect.onSelectTag = OnSelect; 
			allComplects.Add(complect);
            complect.SetActive(flag);
        }
        else
        {
            for (int i = 0; i < allComplects.Count; i++)
            {
                if (allComplects[i].bandComplect.currentBand.uid == band.uid)
                {
                    allComplects[i].SetActive(flag);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Matches on uid only, so any Device whose uid equals a headband card's uid returns that card.
    /// Returns null when there is no match.
    /// </summary>
    public GridComplectBand GetBandComplect(Device dev)
    {
        foreach(var i in allComplects)
        {
            if(i.bandComplect.currentBand.uid == dev.uid)
            {
                return i.bandComplect;
            }
        }
        return null;
    }

    #region Updates
    /// <summary>
    /// Keeps only the selected devices for which Handler.FromDeviceToHeadband gives a value. An
    /// empty result is returned as null, and the update manager uses that null to try taggers
    /// instead.
    /// </summary>
    public List<HeadBand> GetSelectedBands()
    {
        List<HeadBand> bands = new List<HeadBand>();
        foreach (var i in Selected)
        {
            HeadBand band = Handler.FromDeviceToHeadband(i);
            if (band != null)
                bands.Add(band);
        }

        if (bands.Count == 0)
            return null;
        else
            return bands;
    }

	public List<Tagger> GetSelectedTags()
	{
		List<Tagger> tags = new List<Tagger>();
		foreach (var i in Selected)
		{
            Tagger tag = Handler.FromDeviceToTagger(i);
            if (tag != null)
                tags.Add(tag);
		}

		if (tags.Count == 0)
			return null;
		else
			return tags;
	}

	public GridComplectBand GetGridComplectband(HeadBand band)
    {
        foreach (var i in allComplects)
        {
            if (i.bandComplect.currentBand.uid == band.uid)
            {
                return i.bandComplect;
            }
        }
        return null;
    }

	/// <summary>
	/// Searches the tagger slots inside every card. Slots with no tag are skipped, and the first
	/// slot whose tag uid matches is returned.
	/// </summary>
	public GridComplectTager GetGridComplectband(Tagger tag)
	{
		foreach (var i in allComplects)
		{
            foreach(var j in i.tagsComplects)
            {
                if (j.currentTag != null && j.currentTag.uid == tag.uid)
                {
                    return j;
                }
            }
		}
		return null;
	}

	/// <summary>
	/// On deselect the revision resets to -1 only once Selected is empty. For example, with A and B
	/// both at revision 2 selected, deselecting B keeps the revision at 2. A revision mismatch is
	/// only logged; the band is still added.
	/// </summary>
	public void OnSelect(HeadBand band, bool isSelect)
    {
        if (isSelect)
        {
            Selected.Add(band);
        }
        else
        {
            Selected.Remove(band);
        }
        if (currentSelectedRevision != -1 && band.REVISION != currentSelectedRevision)
        {
            Debug.LogError("How do u peek this Device????");
        }

		if (Selected.Count == 0 && !isSelect)
		{
			currentSelectedRevision = -1;
		}
		else if (isSelect)
        {
            currentSelectedRevision = band.REVISION;
        }

        UpdateSelected();
    }

	public void OnSelect(Tagger tag, bool isSelect)
	{
		if (isSelect)
		{
			Selected.Add(tag);
		}
		else
		{
			Selected.Remove(tag);
		}
		if (currentSelectedRevision != -1 && tag.REVISION != currentSelectedRevision)
		{
			Debug.LogError("How do u peek this Device????");
		}

		// Unlike the headband overload, any non-empty selection sets the revision to this tag's
		// REVISION, even on deselect.
		if(Selected.Count == 0)
		{
			currentSelectedRevision = -1;
		}
		else
		{
            currentSelectedRevision = tag.REVISION;
        }

		UpdateSelected();
	}

	/// <summary>
	/// Every card gets the current revision, so with -1 all cards become active again.
	/// </summary>
	private void UpdateSelected()
    {
        foreach(var i in allComplects)
        {
            i.UpdateSelect(currentSelectedRevision);
        }
    }

    public void SelectAllGUI()
    {
        if(Selected.Count == 0 || currentSelectedRevision == -1)
        {
            Debug.Log("This button \"select all\" should not be there!");
            return;
        }
        SelectAll(true);
    }
    public void DeselectAllGUI()
    {
        if (Selected.Count == 0 || currentSelectedRevision == -1)
        {
            Debug.Log("This button \"select all\" should not be there!");
            return;
        }
        SelectAll(false);
    }


    /// <summary>
    /// Cards toggle through their own Select path. Their onSelect callbacks come back into
    /// OnSelect, which keeps Selected and currentSelectedRevision in step.
    /// </summary>
    public void SelectAll(bool flag)
    {
        if (Selected.Count == 0 || currentSelectedRevision == -1)
        {
            Debug.LogError("This button \"select all\" should not be there!");
            return;
        }
        foreach(var i in allComplects)
        {
            i.SelectAll(flag,currentSelectedRevision);
		}
    }
    #endregion
    #region Complect Handler
    /// <summary>
    /// Waits one frame so the newly instantiated card exists, then turns the GridLayoutGroup off
    /// and on to force it to lay out again.
    /// </summary>
    IEnumerator UpdateLayout()
    {
        yield return null;
        container.GetComponent<GridLayoutGroup>().enabled = false;
        container.GetComponent<GridLayoutGroup>().enabled = true;
    }
    private bool AlreadyHaveBand(HeadBand band)
    {
        for (int i = 0; i < allComplects.Count; i++)
        {
            if (allComplects[i].bandComplect.currentBand.uid == band.uid)
                return true;
        }
        return false;
    }
    #endregion

    public void AfterUpdate()
    {
        foreach(var i in allComplects)
        {
            i.HideLoadBars();
        }
    }
}
