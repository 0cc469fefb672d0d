/*
 * Displays one headband as a clickable row in a device list. Init binds the row to a HeadBand,
 * subscribes to seven of its events and draws the first state, and OnDestroy removes those same
 * handlers. OnMasterSlaveUpdate decides visibility and the link and slave icons from the band's
 * type and master/slave links, and UpdateHeadbandUI paints the team colour and admin id. SetError
 * and SetSelect move the inherited status between error, selected and default. Clicks feed the
 * shared HeadBandConfiguration selection and then make TaggerAdder rebuild its tagger list.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class HeadbandUI : DeviceUI, IPointerClickHandler
{
    [SerializeField] private Text idText;
    [SerializeField] private Text tagerUndefinedText;
    [SerializeField] private Image teamColor;
    [SerializeField] private Image indicateCicle;
    [SerializeField] private RectTransform rect;
    [SerializeField] private Image typeDevice;
    [SerializeField] private Image typeSlave;
    [SerializeField] private GameObject linkGO;
    [SerializeField] private GameObject typeSlaveGO;
    [SerializeField] private List<Image> imageToRecolor;
    [SerializeField] private GameObject colorContainer;
    public HeadBand band;

    /// <summary>
    /// Row background colours, cycled by list position; colorsUndefinedTaggers is read at the same
    /// index, so it needs at least as many entries as colorsEven.
    /// </summary>
    [SerializeField] private Color32[] colorsEven;
    [SerializeField] private Color32[] colorsUndefinedTaggers;

    [SerializeField] private GameObject makeMasterButtonGO;

    [SerializeField] private HeadbandUITaggers uITaggers;

    #region delete

    [Header("Delete settings")] [SerializeField]
    private Color32 deleteBackgroundColor;

    [SerializeField] private float deleteBackgroundFadeTime = 0.4f;

    #endregion

    /// <summary>
    /// A pulse scales indicateCicle up to indicateScale and back, each half taking indicateTime
    /// seconds, and indicateTimes pulses run one after another.
    /// </summary>
    [SerializeField] private float indicateScale = 1.8f;
    [SerializeField] private float indicateTime = 0.3f;
    [SerializeField] private int indicateTimes = 3;

    public RectTransform rt
    {
        get { return GetComponent<RectTransform>(); }
    }

    /// <summary>
    /// Returns this so the call can chain onto Instantiate. Each call adds the seven handlers
    /// again, so it is meant to run once per row. OnMasterSlaveUpdate already ends with
    /// UpdateHeadbandUI, so labels are painted before the status is chosen.
    /// </summary>
    public HeadbandUI Init(HeadBand band)
    {
        this.band = band;
        band.bandUI = this;
        band.OnHeadbandUpdate += UpdateHeadbandUI;
        band.selectConfig += SetSelect;
        band.updateTaggers += UpdateTaggers;
        band.setError += SetError;
        band.onIndicate += OnIndicate;
        band.onMasterSlaveUpdate += OnMasterSlaveUpdate;
        band.onTypeImageChanged += OnImageTypeChanged;

        OnMasterSlaveUpdate();
        UpdateTaggers();
        UpdateHeadbandUI();

        // A band with a non-zero type and no configuration starts in error; every other band
        // starts in default.
        if (this.band.HaveConfiguration == false && band.type != 0)
        {
            status = Status.error;
        }
        else
        {
            status = Status.Def;
        }

        return this;
    }

    private void OnImageTypeChanged()
    {
        typeDevice.sprite = DeviceSprites.GetSpriteHeadbandUI(band.imageType);
        typeDevice.SizeToParent();

    }

    private CanvasGroup canvasGroup => GetComponent<CanvasGroup>();
    LayoutElement layoutElement => GetComponent<LayoutElement>();

    private void Show()
    {
        canvasGroup.AlphaAndRaycastAndInteractiveToggle(true);
        layoutElement.ignoreLayout = false;

    }

    /// <summary>
    /// Besides hiding the row and disabling input, this takes it out of layout so it reserves no
    /// slot. It is then moved far off-screen, because the layout no longer positions it.
    /// </summary>
    private void Hide()
    {
        canvasGroup.AlphaAndRaycastAndInteractiveToggle(false);
        layoutElement.ignoreLayout = true;

        rt.position = new Vector2(-20000, 20000);
    }

    public void UnLinkMasterSlave()
    {
        MasterSlaveHandler.instance.UnLinkMasterSlave(band, true);
    }

    public void MakeMaster()
    {
        MasterSlaveHandler.instance.MakeMaster(band, null);
    }

    void OnDestroy()
    {
        if (band == null)
        {
            return;
        }

        band.OnHeadbandUpdate -= UpdateHeadbandUI;
        band.selectConfig -= SetSelect;
        band.updateTaggers -= UpdateTaggers;
        band.setError -= SetError;
        band.onIndicate -= OnIndicate;
        band.onMasterSlaveUpdate -= OnMasterSlaveUpdate;
        band.onTypeImageChanged -= OnImageTypeChanged;
    }

    private void UpdateTaggers()
    {
        uITaggers.Fill(band);
    }

    /// <summary>
    /// Link icon, slave icon and make-master button are reset first, so each branch below only
    /// turns on what applies.
    /// </summary>
    void OnMasterSlaveUpdate()
    {
        linkGO.SetActive(false);
        typeSlaveGO.SetActive(false);

        makeMasterButtonGO.SetActive(false);

        typeDevice.sprite = DeviceSprites.GetSpriteHeadbandUI(band.imageType);
        typeDevice.SizeToParent();

        // Player rows are always shown. A non-zero slaveUid means a linked device, so the
        // 'undefined tagger' label is suppressed. Fill runs in both branches so the new flag takes
        // effect at once.
        if (band.type == (int) TypeTagger.Player)
        {
            Show();

            uITaggers.gameObject.SetActive(true);
            if (band.slaveUid != 0)
            {
                uITaggers.shouldShowTaggerUndefined = false;
                uITaggers.Fill(band);
            }
            else
            {
                uITaggers.shouldShowTaggerUndefined = true;
                uITaggers.Fill(band);
            }

            if (band.slaveUid != 0) //Если подчиненый
            {
                linkGO.SetActive(true);
                typeSlaveGO.SetActive(true);

                // A resolved slave that is not a player shows its own image. An unresolved slave
                // (slaveUid set, slave still null) or a player slave falls back to the generic
                // SlaveSprite.
                if (band.slave != null && band.slave.type != (int) TypeTagger.Player)
                {
                    typeSlave.sprite =
                        DeviceSprites.GetSpriteHeadbandUI(band.slave.imageType);
                    typeSlave.SizeToParent();
                }
                else
                {
                    typeSlave.sprite = DeviceSprites.SlaveSprite;
                    typeSlave.SizeToParent();
                }
            }
        }
        else
        {
            // Non-player devices offer a make-master button and stay visible only while unbound;
            // once a master owns them, their row is hidden from the list.
            uITaggers.gameObject.SetActive(false);
            makeMasterButtonGO.SetActive(true);

            if (band.master == null)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }

        UpdateHeadbandUI();
    }

    private void UpdateHeadbandUI()
    {
        try
        {
            // TEAM_COLORS_STATIC is indexed by band.team. A team outside its range throws before
            // anything is assigned, and the catch logs it, leaving the previous colours and id in
            // place.
            if (band.type == (int) TypeTagger.Player)
            {
                var color = SpawnerSettings.TEAM_COLORS_STATIC[band.team];
                teamColor.color = color;
                indicateCicle.color = color;
                idText.text = band.admin_id.ToString();
            }
            else
            {
                teamColor.color = Color.gray;
                indicateCicle.color = Color.gray;

                idText.text = "0";
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Headband UI EXception /130 " + e.Message);
        }
    }

    /// <summary>
    /// Setting an error always wins. Clearing one only acts on an errored row: it returns to
    /// selected if HeadBandConfiguration still lists the band, otherwise to default. A row in any
    /// other status is left as it is.
    /// </summary>
    public void SetError(bool error)
    {
        if (error == true)
        {
            status = Status.error;
        }
        else
        {
            if (status == Status.error)
            {
                if (HeadBandConfiguration.HaveInSelected(band) == true)
                {
                    status = Status.selected;
                }
                else
                {
                    status = Status.Def;
                }
            }
        }
    }

    /// <summary>
    /// The index is the sibling position modulo colorsEven.Length; for example, sibling 5 with two
    /// colours gives index 1. An empty colorsEven makes the modulo throw.
    /// </summary>
    public void UpdateEvenColor()
    {
        int index = transform.GetSiblingIndex() % colorsEven.Length;
        colorDefault = colorsEven[index];
        tagerUndefinedText.color = colorsUndefinedTaggers[index];
        status = status;
    }


    /// <summary>
    /// Same as the parameterless form, but the caller supplies the position, which lets
    /// HeadbandsAdder leave some rows out of the count.
    /// </summary>
    public void UpdateEvenColor(int index)
    {
        index = index % colorsEven.Length;
        colorDefault = colorsEven[index];
        tagerUndefinedText.color = colorsUndefinedTaggers[index];
        status = status;
    }

    /// <summary>
    /// An errored row ignores selection changes. MasterSlave devices can be deselected but never
    /// become selected.
    /// </summary>
    public void SetSelect(bool flag)
    {
        if (status == Status.error)
        {
            return;
        }

        if (flag == true)
        {
            if (band.type == (int) TypeTagger.MasterSlave)
            {
                return;
            }

            status = Status.selected;
        }
        else
        {
            status = Status.Def;
        }
    }

    /// <summary>
    /// A player row is selected first: Ctrl adds it to the selection, while a plain click replaces
    /// the selection with it. A right click then opens the context menu and returns before
    /// TaggerAdder rebuilds. Any other button ends with that rebuild, which reads the new
    /// selection.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (band.type == (int) TypeTagger.Player)
        {
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                AddSelected();
            }
            else
            {
                SelectThisOne();
            }
        }

        if (eventData.button == PointerEventData.InputButton.Right)
        {
            ContextMenuManager.instance.Show(band);

            return;
        }

        TaggerAdder.instance.UpdateTaggers();
    }

    /// <summary>
    /// An errored row only requests its configuration and stays unselected. Otherwise the
    /// configuration is requested and the band joins the selection once; a row already selected is
    /// left alone.
    /// </summary>
    private void AddSelected()
    {
        if (status == Status.error)
        {
            Handler.instance.GetHeadBandConf(band, null);
            return;
        }

        if (status != Status.selected)
        {
            Handler.instance.GetHeadBandConf(band, null);
            HeadBandConfiguration.instance.AddHeadBandSelected(band);
            HeadBandConfiguration.instance.SelectAnotherDropDown(band);
            SetSelect(true);
        }
    }

    private void SelectThisOne()
    {
        HeadBandConfiguration.instance.SelectHeadband(band, true);
        HeadBandConfiguration.instance.SelectAnotherDropDown(band);
        SetSelect(true);
    }

    public void SetScale(float scale)
    {
        rect.localScale = new Vector2(scale, scale);
    }

    /// <summary>
    /// True fades the inherited background to deleteBackgroundColor over deleteBackgroundFadeTime
    /// seconds.
    /// </summary>
    public void SetDeleteColor(bool value)
    {
        if (value)
        {
            DOTweenModuleUI.DOColor(background, deleteBackgroundColor, deleteBackgroundFadeTime);
        }
        else
        {
            status = status;
        }
    }

    private void OnIndicate()
    {
        Indicate();
    }

    /// <summary>
    /// Each pulse grows the circle and shrinks it back to scale 1, and the shrink's completion
    /// starts the next pulse with count raised by one. With indicateTimes 3 and indicateTime 0.3
    /// that gives three pulses lasting 1.8 s in all. Because count is raised before the test, at
    /// least one pulse runs even when indicateTimes is 0.
    /// </summary>
    private void Indicate(int count = 0)
    {
        indicateCicle.transform.DOScale(indicateScale, indicateTime).OnComplete(() =>
        {
            indicateCicle.transform.DOScale(1, indicateTime).OnComplete(() =>
            {
                count++;
                if (count < indicateTimes)
                {
                    Indicate(count);
                }
                else
                {
                    return;
                }
            });
        });
    }
}
