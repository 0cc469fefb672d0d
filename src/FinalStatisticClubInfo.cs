/*
 * Shows the club logo, name, web page and phone from the static final statistic settings. Each
 * element is visible only when its setting is not null.
 */
using UnityEngine;
using UnityEngine.UI;

public class FinalStatisticClubInfo : MonoBehaviour
{
    [SerializeField] private RawImage clubLogo;
    [SerializeField] private Text clubNameText;
    [SerializeField] private Text clubPhoneText;
    [SerializeField] private Text clubWebText;

    public void Fill()
    {
        // Everything is hidden first so that a setting cleared since the last Fill does not leave
        // its old element showing.
        clubLogo.gameObject.SetActive(false);
        clubNameText.gameObject.SetActive(false);
        clubPhoneText.gameObject.SetActive(false);
        clubWebText.gameObject.SetActive(false);

        if (FinalStatistic.FinalStatisticSettings.ClubLogo != null)
        {
            clubLogo.gameObject.SetActive(true);
            clubLogo.texture = FinalStatistic.FinalStatisticSettings.ClubLogo;
            // The logo is resized to its parent only after the new texture is assigned.
            clubLogo.SizeToParent();
        }

        if (FinalStatistic.FinalStatisticSettings.ClubName != null)
        {
            clubNameText.gameObject.SetActive(true);
            clubNameText.text = FinalStatistic.FinalStatisticSettings.ClubName;
        }

        if (FinalStatistic.FinalStatisticSettings.ClubPage != null )
        {
            clubWebText.gameObject.SetActive(true);
            clubWebText.text = FinalStatistic.FinalStatisticSettings.ClubPage;
        }

        if (FinalStatistic.FinalStatisticSettings.ClubPhone != null)
        {
            clubPhoneText.gameObject.SetActive(true);
            clubPhoneText.text = FinalStatistic.FinalStatisticSettings.ClubPhone;
        }
    }

}
