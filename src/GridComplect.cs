/*
 * Shows one headband and its taggers in a grid cell using a fixed set of pre-placed tagger slots.
 * Each band or tagger selection toggle is relayed outward through onSelectAction or onSelectTag.
 * Init binds the band view, fills slots in order, then listens for the band's update event.
 * UpdateComplect then reconciles the slots with the band's current tagger list: it frees slots
 * whose tagger left, fills free slots with new taggers, and refreshes the rest. Selection-state,
 * select-all and firmware-bar calls are forwarded to the band view and each slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GridComplect : MonoBehaviour
{
    [SerializeField] public GridComplectBand bandComplect;
    [SerializeField] public List<GridComplectTager> tagsComplects;

    [SerializeField] private CanvasGroup canvasGroup;

    public Action<HeadBand, bool> onSelectAction;
    public Action<Tagger, bool> onSelectTag;

    public void Init(HeadBand band)
    {
        bandComplect.Init(band);
        bandComplect.onSelect = SelectBand;

        for (int i = 0; i < tagsComplects.Count; i++)
        {
            tagsComplects[i].gameObject.SetActive(false);
        }

        // Slots are filled by position; more taggers than slots would index past the slot list.
        for (int i = 0; i < band.taggers.Count; i++)
        {
            tagsComplects[i].gameObject.SetActive(true);
            tagsComplects[i].Init(band.taggers[i]);
            tagsComplects[i].onSelect = SelectTag;
        }

        // currentBand was just set to band by the band view's Init; OnDestroy unsubscribes through
        // the same reference.
        bandComplect.currentBand.OnHeadbandUpdate += UpdateComplect;
    }
    void UpdateComplect()
    {
        // Removal checks membership by reference in the band's list, while the helpers that find
        // and clear slots match by uid.
        for (int i = 0; i < tagsComplects.Count; i++)
        {
            if (tagsComplects[i].currentTag != null)
            {
                if (!HaveTagger(tagsComplects[i].currentTag))
                {
                    DeleteTagger(tagsComplects[i].currentTag);
                }
            }
        }

        // Each tagger with no visible slot gets the first free slot; if none is free, it is not
        // shown.
        for (int i = 0; i < bandComplect.currentBand.taggers.Count; i++)
        {
            if (!HaveTaggerInComplect(bandComplect.currentBand.taggers[i]))
            {
                AddTagger(bandComplect.currentBand.taggers[i]);
            }
        }

        for (int i = 0; i < tagsComplects.Count; i++)
        {
            if (tagsComplects[i].currentTag != null)
                tagsComplects[i].UpdateType();
        }
    }

    /// <summary>
    /// Passing false dims the cell to 0.2 and blocks interaction.
    /// </summary>
    public void SetActive(bool flag)
    {
        if(flag)
            canvasGroup.alpha = 1f;
        else
            canvasGroup.alpha = 0.2f;
        canvasGroup.interactable = flag;
    }
    
    bool HaveTagger(Tagger tag)
    {
        for (int i = 0; i < bandComplect.currentBand.taggers.Count; i++)
        {
            if(bandComplect.currentBand.taggers[i] == tag)
                return true;
        }
        return false;
    }

    bool HaveTaggerInComplect(Tagger tag)
    {
        for (int i = 0; i < tagsComplects.Count; i++)
        {
            // Only visible slots count as holding a tagger.
            if (tagsComplects[i].gameObject.activeInHierarchy)
                if (tagsComplects[i].currentTag != null)
                    if(tagsComplects[i].currentTag.uid == tag.uid)
                        return true;
        }
        return false;
    }

    private void AddTagger(Tagger tag)
    {
        for (int i = 0; i < tagsComplects.Count; i++)
        {
            // A slot counts as free only when it is hidden and holds no tagger.
            if (!tagsComplects[i].gameObject.activeInHierarchy && tagsComplects[i].currentTag == null)
            {
                tagsComplects[i].gameObject.SetActive(true);
                tagsComplects[i].Init(tag);
                tagsComplects[i].onSelect = SelectTag;
                return;
            } 
        }
    }
    private void DeleteTagger(Tagger tag)
    {
        for (int i = 0; i < tagsComplects.Count; i++)
        {
            if (tagsComplects[i].gameObject.activeInHierarchy)
                if (tagsComplects[i].currentTag != null)
                    if (tagsComplects[i].currentTag.uid == tag.uid)
                    {
                        // Clearing currentTag lets AddTagger reuse the slot later.
                        tagsComplects[i].currentTag = null;
                        tagsComplects[i].gameObject.SetActive(false);
                    }
        }
    }
    
    void SelectBand(HeadBand band, bool isSelect)
    {
        onSelectAction?.Invoke(band, isSelect);
    }
    void SelectTag(Tagger tag, bool isSelect)
    {
        onSelectTag?.Invoke(tag, isSelect);
    }

    /// <summary>
    /// Each child decides from the revision whether it stays active.
    /// </summary>
    public void UpdateSelect(int revision)
    {
        bandComplect.UpdateSelect(revision);
        foreach(var value in tagsComplects)
        {
            value.UpdateSelect(revision);
        }
    }

    public void SelectAll(bool flag, int revision)
    {
        bandComplect.SelectAll(flag, revision);
        foreach (var value in tagsComplects)
        {
            value.SelectAll(flag, revision);
        }
    }

    public void HideLoadBars()
    {
        bandComplect.ClearFirmwareUpdate();
        foreach (var value in tagsComplects)
        {
            value.ClearFirmwareUpdate();
        }
    }

    private void OnDestroy()
    {
        bandComplect.currentBand.OnHeadbandUpdate -= UpdateComplect;
    }
}
