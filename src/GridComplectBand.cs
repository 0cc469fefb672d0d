/*
 * Displays one headband's revision, version and id, and toggles its selection on click. Each
 * toggle is reported through onSelect and plays DOTween select or deselect animations; hovering
 * spins the image. A band whose revision differs from the spawner's selected revision is dimmed
 * and ignores clicks, while -1 means no revision filter. The firmware-update methods reset, fill
 * and then tint a progress bar and the band image with a completed or error colour.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GridComplectBand : MonoBehaviour, IPointerEnterHandler
{
    [SerializeField] private Text revisionText;
    [SerializeField] private Text versionText;
    [SerializeField] private ConstantValueParameter idValue;
    [SerializeField] private CanvasGroup container;
    [SerializeField] private Button button;
    [HideInInspector] public HeadBand currentBand;

    private Action onTaggerUpdate;
    public Action<HeadBand, bool> onSelect;

    [Header("Animation Objects")]
    [SerializeField] private Image bandImage;
    [SerializeField] private Image hoverImage;
    [SerializeField] private float anim_duration = 2f;
    /// <summary>
    /// False while the band's revision is filtered out; Select and hover do nothing then.
    /// </summary>
    private bool isActive = true;
    
    public bool isSelect = false;

    [SerializeField] private ProgressBar loadBar;
    [SerializeField]private Color defaultColor;
    [SerializeField] private Color CompletedColor;
    [SerializeField] private Color ErrorColor;

    public void Init(HeadBand band)
    {
        currentBand = band;
        isSelect = false;

        OnUpdate();

        onTaggerUpdate += OnUpdate;
        band.OnHeadbandUpdate += OnUpdate;
        button.onClick.AddListener(Select);


        // Applies the current revision filter at spawn time, so a band of another revision starts
        // dimmed.
        if(GridComplectSpawner.instance.currentSelectedRevision != -1)
        {
            if(GridComplectSpawner.instance.currentSelectedRevision != currentBand.REVISION)
            {
                SetActive(false);
            }
        }
    }

    private void OnUpdate()
    {
        revisionText.text = currentBand.REVISION.ToString();
        versionText.text = currentBand.VERSION.ToString();
        idValue.SetValue(currentBand.id);
    }

    public void Select()
    {
        // Clicks are ignored while the updating window is open.
        if (MenuPanelSwitcher.window == WindowOpen.Updating)
            return;
        if (isActive)
        {
            isSelect = !isSelect;
            // onSelect has no null check; GridComplect assigns it right after Init.
            onSelect.Invoke(currentBand, isSelect);
            if(isSelect)
            {
                OnSelect_animation();
            }
            else
            {
                OnDeselect_animation();
            }
        }
    }

    public void UpdateSelect(int revision)
    {
        // With revision -1 every band is active. With revision 3, only bands whose REVISION is 3
        // stay active and the rest dim to 0.3.
        if (revision == -1)
        {
            SetActive(true);
            return;
        }
        if (revision == currentBand.REVISION)
        {
            SetActive(true);
            return;
        }
        SetActive(false);
    }

    public void SelectAll(bool flag, int revision)
    {
        // Toggles only bands of the given revision whose state differs from flag. SelectAll(true,
        // 3) selects unselected revision-3 bands and leaves selected ones alone.
        if ((isSelect != flag) && (currentBand.REVISION == revision)) 
        {
            Select();
            return;
        }

        //track error
        if (currentBand.REVISION == revision && !isActive)
        {
            Debug.LogError("How is it happen???");
        }
    }

    private void SetActive(bool flag)
    {
        isActive = flag;
        // The group stays interactable either way; the isActive check in Select blocks clicks
        // instead.
        container.interactable = true;
        if (flag)
        {
            container.alpha = 1f;
        }
        else
        {
            container.alpha = 0.3f;
        }
    }

    private void OnDestroy()
    {
        onTaggerUpdate -= OnUpdate;
        if (currentBand != null)
            currentBand.OnHeadbandUpdate -= OnUpdate;
    }

    #region animation
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hover plays only on active, unselected bands.
        if (isActive && !isSelect)
            OnHover_animation();
    }

    void OnSelect_animation()
    {
        // Fades in and spins the hover image over three seconds while scaling the band image to
        // 1.1 over anim_duration.
        hoverImage.DOFade(1f, 3f);
        hoverImage.transform.DORotate(new Vector3(0f, 0f, 360f), 3f, RotateMode.FastBeyond360).SetEase(Ease.OutBack);
        bandImage.transform.DOScale(1.1f, anim_duration);
    }
    void OnDeselect_animation()
    {
        hoverImage.DOFade(0f, 3f);

        // Reverses the select animation: fades out the hover image and returns the band image to
        // scale 1.
        hoverImage.transform.DORotate(new Vector3(0f, 0f, 360f), 3f, RotateMode.FastBeyond360).SetEase(Ease.Flash);

        bandImage.transform.DOScale(1f, anim_duration);
    }

    void OnHover_animation()
    {
        // One full turn around the Y axis in one second.
        bandImage.transform.DORotate(new Vector3(0f, 360, 0f), 1f, RotateMode.FastBeyond360).SetEase(Ease.Linear);
    }

    void OnStartUpdate_animation()
    {
        hoverImage.DOFade(0, 1);
    }
    #endregion

    #region FirmwareUpdate

    public void StartFirmwareUpdate()
    {
        // Hides the hover image and resets the bar and the tint before progress reports arrive.
        OnStartUpdate_animation();
        loadBar.image.color = defaultColor;
        bandImage.color = defaultColor;
        loadBar.SetValue(0f);
    }

    /// <summary>
    /// Passes percent straight to the bar without clamping.
    /// </summary>
    public void FirmwareUpdateStatus(float percent)
    {
        loadBar.SetValue(percent);
    }

    public void StopFirmwareUpdate(UpdateStatus status)
    {
        // Any status other than Completed is treated as an error, tinted and logged.
        if (status == UpdateStatus.Completed)
        {
            loadBar.image.color = CompletedColor;
            bandImage.color = CompletedColor;
            return;
        }
        loadBar.image.color = ErrorColor;
        bandImage.color = ErrorColor;

        Debug.Log($"device uid = {currentBand.UID8X} error update with status - {status}");
    }

    /// <summary>
    /// Returns the bar and tint to their start state.
    /// </summary>
    public void ClearFirmwareUpdate()
    {
        loadBar.SetValue(0f);
        loadBar.image.color = defaultColor;
        bandImage.color = defaultColor;
    }
    #endregion
}
