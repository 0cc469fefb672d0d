/*
 * Shows one Tagger as a card and keeps it in step with the model. Init links card and tagger both
 * ways, fills the labels, and subscribes to onUpdate and selectConfig; OnDestroy removes both
 * subscriptions. Selection fades the border canvas, is tracked in status, and each SetSelect call
 * also raises the band's updateTaggers. A click with Control held toggles the tagger in
 * TaggerConfiguration's selection. Without Control, a right click opens the context menu and a
 * left click selects it. Hover scales the weapon icon.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TaggerUI : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Text uidText;
    [SerializeField] private Text revisionText;
    [SerializeField] private Text versionText;
    [SerializeField] private Image imageType;
    [SerializeField] private Image fullPrefabImage;
    [SerializeField] private Image lineBack;
    [SerializeField] private Image lineFront;
    [SerializeField] private Color32 defaultColor;
    [SerializeField] private Color32 hoverColor;
    [SerializeField] private Material lightMaterial;
    [SerializeField] private Image borderRight;
    [SerializeField] private Image borderLeft;
    [SerializeField] private CanvasGroup bordersCanvas;
    [SerializeField] private CanvasGroup fullCanvas;
    [SerializeField] private CanvasGroup imageCanvas;
    [SerializeField] private BattaryBar battaryBar;

    /// <summary>
    /// lost is entered only through SetLost; a later SetSelect overwrites it with Def or selected.
    /// </summary>
    public enum Status
    {
        Def,
        selected,
        lost
    }

    public Status status { get; private set; }
    public Tagger tager;

    public void Init(Tagger tag)
    {
        // Borders start invisible, so a new card looks unselected.
        bordersCanvas.alpha = 0f;
        tager = tag;
        // The back-reference lets code that holds the Tagger reach its card.
        tag.tagerUI = this;
        UpdateInfo();
        tag.onUpdate += UpdateInfo;
        tag.selectConfig += SetSelect;
        AwakeAnimation();
    }

    /// <summary>
    /// Обновить UI информацию
    /// </summary>
    private void UpdateInfo()
    {
        uidText.text = "DRADELOR_" + tager.UID8X;
        imageType.sprite = WeaponSprites.GetSprite(tager.weaponType);
        // The battery bar appears only when the tagger's band reports VERSION 4 or higher and the
        // charge is nonzero. A charge of zero hides it.
        if (tager.currentBand.VERSION >= 4 && tager.charge != 0)
        {
            battaryBar.gameObject.SetActive(true);
            battaryBar.Value = tager.charge;
        }
        else
        {
            battaryBar.gameObject.SetActive(false);
        }

        revisionText.text = tager.REVISION.ToString();
        versionText.text = tager.VERSION.ToString();
    }
   
    /// <summary>
    /// Вид когда выбран
    /// </summary>
    public void SetSelect(bool flag)
    {
        if (flag == false)
        {
            UnSelectAnimation();
            status = Status.Def;
        }
        else
        {
            SelectAnimation();
            status = Status.selected;
        }
        
        // The null-conditional operators skip the notification when the tagger has no band or
        // nothing is subscribed to updateTaggers.
        tager.currentBand?.bandUI.band.updateTaggers?.Invoke();
    }

    #region anim

    /// <summary>
    /// Анимация Выбрана
    /// </summary>
    private void SelectAnimation()
    { 
        bordersCanvas.DOFade(1f, 0.5f);
    }

    /// <summary>
    /// Анимация Не выбрана
    /// </summary>
    private void UnSelectAnimation()
    {
        bordersCanvas.DOFade(0f, 0.5f);
    }

    /// <summary>
    /// Анимация Наведение
    /// </summary>
    private void HoverAnimation()
    {
        imageType.transform.DOScale(1.1f, 0.5f);
    }

    /// <summary>
    /// Анимация Без наведения
    /// </summary>
    private void UnHoverAnimation()
    {
        imageType.transform.DOScale(1f, 0.5f);
    }
    [SerializeField] float awakeFull;
    [SerializeField] float awakeimage;
    /// <summary>
    /// Two-stage intro. The icon grows to 1.2 while the image canvas fades in over awakeimage
    /// seconds. Then the whole card fades in and the icon returns to 1 over awakeFull seconds.
    /// </summary>
    private void AwakeAnimation()
    {
        fullCanvas.alpha = 0f;
        imageCanvas.alpha = 0f;
        imageType.transform.DOScale(1.2f, awakeimage);
        imageCanvas.DOFade(1f, awakeimage).OnComplete(() =>
        {
            fullCanvas.DOFade(1f, awakeFull);
            imageType.transform.DOScale(1f, awakeFull);
        });
    }
    #endregion
    /// <summary>
    /// Утерян
    /// </summary>
    public void SetLost()
    {
        status = Status.lost;
    }

    /// <summary>
    /// При нажатии 
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        // Either Control key turns the click into a toggle, whichever mouse button was pressed.
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            //добавлени в выбранные
            if (status == Status.selected)
            {
                // Deselecting updates the visuals before leaving the shared selection; selecting
                // adds to it first.
                SetSelect(false);
                TaggerConfiguration.instance.DeleteSelected(tager);
            }
            else
            {
                TaggerConfiguration.instance.AddTaggerSelected(tager);
                SetSelect(true);
            }
        }
        else
        {
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                ContextMenuManager.instance.Show(tager);
            }
            else if (eventData.button == PointerEventData.InputButton.Left)
            {
                // A plain left click selects through TaggerConfiguration.SelectTager, then marks
                // this card selected. Other buttons without Control do nothing.
                TaggerConfiguration.instance.SelectTager(tager, true);
                SetSelect(true);
            }
        }
    }

    private void OnDestroy()
    {
        // Unsubscribing stops the tagger's events from calling into a destroyed card.
        tager.onUpdate -= UpdateInfo;
        tager.selectConfig -= SetSelect;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        HoverAnimation();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        UnHoverAnimation();
    }
}
