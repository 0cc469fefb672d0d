/*
 * Fills and slides a popup panel with data for one HeadBand. Fill swaps the tracked band and moves
 * the image-change subscription from the old band to the new one. Show refreshes the texts and
 * slides the container to showPosition; Hide slides it back. The device-type image follows the
 * current band. When there is no band, the selected headbands in bandConfiguration decide the
 * image.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HeaderHeadbandInfo : MonoBehaviour
{
    [SerializeField] private float speed = 0.3f;
    [SerializeField] private Text uidText;
    [SerializeField] private Text battaryText;
    [SerializeField] private Text revisionText;
    [SerializeField] private Text versionText;
    [SerializeField] private Text taggersCountText;
    [SerializeField] private Image battaryImage;
    [SerializeField] private Image deviceTypeImage;
    [SerializeField] private Text idText;
    [SerializeField] private Text systemID;

    [SerializeField] private RectTransform container;

    [SerializeField] private RectTransform showPosition;
    [SerializeField] private RectTransform hidePosition;

    /// <summary>
    /// Last sprite index applied. Starting at -1 makes the first SetTypeImageSprite call assign a
    /// sprite, unless that call is also passed -1.
    /// </summary>
    private int currentTypeImage = -1;

    private HeadBand currentband;

    [SerializeField] private HeadBandConfiguration bandConfiguration;

    /// <summary>
    /// With no band filled in, Show neither refreshes nor slides the panel in.
    /// </summary>
    public void Show()
    {
        if (currentband == null) return;

        UpdateInfo();
        show_animation();
    }

    public void Fill(HeadBand band)
    {
        // Unsubscribe from the previous band first, so its image changes no longer reach this
        // panel.
        if(currentband != null)
        {
            currentband.onTypeImageChanged -= ChangeImage;
        }

        currentband = band;

        // A null band clears the id text and falls back to the image chosen from the selected
        // headbands. The other texts keep their old values.
        if (band == null)
        {
            idText.text = "•••";
            ChangeImage();
            return;
        }

        currentband.onTypeImageChanged += ChangeImage;

        UpdateInfo();
    }
    void ChangeImage()
    {
        if(currentband != null)
        {
            SetTypeImageSprite(currentband.imageType);
            return;
        }

        // With no current band: an empty selection, or any selected band marked NotConnected,
        // shows the NotConnected image. Otherwise the first selected band's image is used.
        if (HaveBandInSelected())
        {
            SetTypeImageSprite((int)DeviceImageEnum.ImageTypeHeadband.NotConnected);
            return;
        } 

        SetTypeImageSprite(bandConfiguration.selectedHeadbands[0].imageType);
    }

    bool HaveBandInSelected()
    {
        if (bandConfiguration.selectedHeadbands.Count == 0)
            return true;

        foreach (HeadBand _band in bandConfiguration.selectedHeadbands)
        {
            if (_band.imageType == (int)DeviceImageEnum.ImageTypeHeadband.NotConnected)
                return true;
        }
        return false;
    }

    void SetTypeImageSprite(int value)
    {
        // Skips reloading and resizing the sprite when the index has not changed.
        if(currentTypeImage != value)
        {
            Debug.Log("Change image header headband");

            deviceTypeImage.sprite = DeviceSprites.GetSpriteHeadbandUI(value);
            deviceTypeImage.SizeToParent();

            currentTypeImage = value;
        }
    }

    void UpdateInfo()
    {
        uidText.text = currentband.UID8X;

        // charge is multiplied by 10 for the label and divided by 10 for the fill. For example, a
        // charge of 7 shows "70%" and tweens the bar to 0.7 over half a second.
        battaryText.text = (currentband.charge * 10).ToString() + "%";

        revisionText.text = currentband.REVISION.ToString();

        versionText.text = currentband.VERSION.ToString();

        battaryImage.DOFillAmount(currentband.charge / 10f, 0.5f);

        taggersCountText.text = currentband.taggers.Count.ToString();

        idText.text = currentband.admin_id.ToString();

        systemID.text = currentband.id.ToString();

        ChangeImage();
    }

    public void Hide()
    {
        hide_animation();
    }
    private void show_animation()
    {
        container.DOLocalMove(showPosition.localPosition, speed);
    }

    private void hide_animation()
    {
        container.DOLocalMove(hidePosition.localPosition, speed);
    }
}
