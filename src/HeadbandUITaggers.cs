/*
 * Shows a headband's taggers as a fixed set of weapon icon slots, falling back to an 'undefined'
 * label when the band has none and the owner allows it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeadbandUITaggers : MonoBehaviour
{
    [SerializeField] private List<GameObject> taggersGO;
    [SerializeField] private List<Image> taggersImage;
    
    [SerializeField] private Text tagerUndefined;

    public bool shouldShowTaggerUndefined = true;

    [SerializeField] private Color defaultColor;
    [SerializeField] private Color selectedColor;

    /// <summary>
    /// All slots are hidden first, then one is shown per tagger, so taggersGO and taggersImage need
    /// at least band.taggers.Count entries. A slot is tinted selectedColor only when its tagger has
    /// a row UI in the selected status.
    /// </summary>
    public void Fill(HeadBand band)
    {
        foreach (var g in taggersGO)
        {
            g.SetActive(false);
        }

        if (band.taggers.Count == 0 && shouldShowTaggerUndefined == true)
        {
            tagerUndefined.gameObject.SetActive(true);
            return;
        }
        else
        {
            tagerUndefined.gameObject.SetActive(false);

            for (int i = 0; i < band.taggers.Count; i++)
            {
                taggersGO[i].SetActive(true);
                taggersImage[i].sprite = WeaponSprites.GetSprite(band.taggers[i].weaponType);

                taggersGO[i].GetComponent<Image>().color = defaultColor;
                if (band.taggers[i].tagerUI != null)
                {
                    if (band.taggers[i].tagerUI.status == TaggerUI.Status.selected)
                    {
                        taggersGO[i].GetComponent<Image>().color = selectedColor;
                    }
                }
            }
        }
    }
}
