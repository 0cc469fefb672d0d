/*
 * Holds the tagger and headband passed to Init and shows the sprite matching the tagger's weapon
 * type.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContentUpdateMenuTagger : MonoBehaviour
{

    [SerializeField] private Text revisionText;
    [SerializeField] private Text versionText;
    [SerializeField] private Image weaponImage;

    private Tagger currentTagger;
    private HeadBand currentHeadband;


    void Start()
    {
        
    }

    public void Init(Tagger tag, HeadBand band)
    {
        currentTagger = tag;

        // The sprite is looked up from the weapon type, so the image follows whichever tagger was
        // passed in.
        weaponImage.sprite = WeaponSprites.GetSprite(tag.weaponType);

        currentHeadband = band;
    }

    public void FindFileToUpdate()
    {
        
    }
}
