/*
 * Shows one tagger inside a grid card: its revision, its version and a sprite for its weapon type.
 * A click toggles selection and reports it through onSelect, with DOTween scale and spin
 * animations. The tile dims when the grid's selected revision differs from this tagger's revision.
 * During flashing it drives a progress bar, which is coloured by the outcome at the end.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class GridComplectTager : MonoBehaviour, IPointerEnterHandler
{
    [SerializeField] private Text revisionText, versionText;
	[SerializeField] private Image taggerImage;
    [SerializeField] private CanvasGroup container;
    [HideInInspector]
    public Tagger currentTag;
    /// <summary>
    /// Remembers which weaponType the sprite was last set for, so UpdateType only swaps the sprite
    /// when the type changes.
    /// </summary>
    private int currentType = -1;
    [SerializeField] private Button button;
    public System.Action<Tagger, bool> onSelect;
    private bool isSelect;

    /// <summary>
    /// While false, clicks and hover animations are ignored. The tile is then only dimmed, not made
    /// non-interactable.
    /// </summary>
    private bool isActive = true;

    [SerializeField] private ProgressBar loadBar;
    [SerializeField] private Color defaultColor, CompletedColor, ErrorColor;


    [SerializeField] private float anim_duration = 2f;
	public void Init(Tagger tag)
	{
		currentTag = tag;
		ReadVersion();
		taggerImage.sprite = WeaponSprites.GetSprite(tag.weaponType);
        currentType = tag.weaponType;
        button.onClick.AddListener(Select);
		// Reads GridComplectSpawner.instance, so the spawner's Awake must already have run. A tile
		// created while another revision is selected starts dimmed.
		if(GridComplectSpawner.instance.currentSelectedRevision != -1 && GridComplectSpawner.instance.currentSelectedRevision != currentTag.REVISION)
		{
            SetActive(false);
        }
	}

    /// <summary>
    /// Shows the tagger's revision and version, then reads them from the tagger through its
    /// headband, as the configurator does when the tagger is selected, and shows what it read.
    /// </summary>
    public void ReadVersion()
    {
        Tagger tag = currentTag;
        revisionText.text = tag.REVISION.ToString();
        versionText.text = tag.VERSION.ToString();
        // The callback's message is unused; the texts are redrawn from the tag's own REVISION and
        // VERSION fields.
        Handler.instance.commander.FindTaggerConf(tag.currentBand, tag, (msg) =>
        {
            revisionText.text = tag.REVISION.ToString();
            versionText.text = tag.VERSION.ToString();
        });
    }

    public void UpdateType()
    {
        if (currentTag.weaponType != currentType)
        {
            taggerImage.sprite = WeaponSprites.GetSprite(currentTag.weaponType);
            currentType = currentTag.weaponType;
        }
    }
    /// <summary>
    /// onSelect is invoked before the animation, so the spawner's selection is already updated when
    /// the scaling starts.
    /// </summary>
    void Select()
    {
        if (isActive)
        {
            isSelect = !isSelect;
            onSelect?.Invoke(currentTag, isSelect);
            if (isSelect)
            {
                OnSelect_animation();
            }
            else
            {
                OnDeselect_animation();
            }
        }
    }

    /// <summary>
    /// Toggles only tiles of the given revision whose state differs from flag. Going through Select
    /// keeps the spawner informed of each change.
    /// </summary>
    public void SelectAll(bool flag,int revision)
    {
        if (currentTag == null)
            return;

        if (isSelect != flag && currentTag.REVISION == revision)//Не тот статус, но верная версия
        {
            Select();
        }
        else if (currentTag.REVISION == revision && !isActive)
        {
            Debug.LogError("How is it happen???");
        }
    }
    /// <summary>
    /// -1 means no selection, so every tile becomes active. Otherwise only tiles whose REVISION
    /// equals revision stay active, and the rest are dimmed.
    /// </summary>
    public void UpdateSelect(int revision)
    {
        if (currentTag == null)
            return;

        if(revision == -1)
        {
            SetActive(true);
        }
        else if(revision == currentTag.REVISION)
        {
            SetActive(true);
        }
        else
        {
            SetActive(false);
        }
    }

    private void SetActive(bool flag)
    {
        isActive = flag;
        // interactable stays true in both states; isActive is what blocks input. The alpha is 1
        // when active and 0.3 when dimmed.
        container.interactable = true;
        if (flag)
            container.alpha = 1f;
        else
            container.alpha = 0.3f;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(isActive && !isSelect)
        {
            OnHover_animation();
        }
    }

    private void OnSelect_animation()
    {
        taggerImage.transform.DOScale(1.3f, anim_duration);
    }
    private void OnDeselect_animation()
    {
        taggerImage.transform.DOScale(1f, anim_duration);
    }
    private void OnHover_animation()
    {
        // RotateMode.FastBeyond360 makes 360 degrees a full turn around Y over 1 s instead of no
        // rotation.
        taggerImage.transform.DORotate(new Vector3(0, 360f, 0), 1f, RotateMode.FastBeyond360).SetEase(Ease.Linear);
    }



    public void StartFirmwareUpdate()
    {
        loadBar.SetValue(0);
    }

    public void FirmwareUpdateStatus(float percent)
    {
        loadBar.SetValue(percent);
    }

    /// <summary>
    /// Any status other than Completed gets the error colour and a log line with the tagger's
    /// UID8X.
    /// </summary>
    public void StopFirmwareUpdate(UpdateStatus status)
    {
        if (status == UpdateStatus.Completed)
        {
            loadBar.image.color = CompletedColor;
        }
        else
        {
            loadBar.image.color = ErrorColor;
            Debug.Log($"device uid = {currentTag.UID8X} error update with status - {status}");
        }
    }

    public void ClearFirmwareUpdate()
    {
        if (loadBar == null)
        {
            Debug.Log("Where is Load bar? LMAO");
            return;
        }

        loadBar.SetValue(0);
        loadBar.image.color = defaultColor;
    }

}
