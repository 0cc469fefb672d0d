/*
 * Keeps the device sprites assigned in the inspector and serves them through static accessors that
 * read the most recently awakened instance, so Awake must have run before any of them is called.
 * Lookups search spriteType for the requested value and return the sprite at the same index in a
 * parallel array.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeviceSprites : MonoBehaviour
{
    public static DeviceSprites instance;
    [Header("Devices sprites")]
    [SerializeField] Sprite[] devicesSprites;
    [SerializeField] Sprite[] devicesSpritesHeadbandUI;
    [SerializeField] int[] spriteType;
    [SerializeField] string[] typeName;
    [SerializeField] Sprite masterSprite;
    [SerializeField] Sprite slaveSprite;

    public static Sprite[] DevicesSprites => instance.devicesSprites;
    public static int[] SpriteType => instance.spriteType;
    public static string[] TypeName => instance.typeName;
    public static Sprite MasterSprite => instance.masterSprite;
    public static Sprite SlaveSprite => instance.slaveSprite;
    void Awake()
    {
        // The component that registered earlier is destroyed and replaced, so the newest one wins.
        if (instance != null)
            Destroy(instance);
        instance = this;
    }

    public static Sprite GetSprite(int type)
    {
        return instance._GetSprite(type);
    }

    public static Sprite GetSpriteHeadbandUI(int type)
    {
        return instance._GetSpriteHeadbandUI(type);
    }

    /// <summary>
    /// spriteType, devicesSprites and devicesSpritesHeadbandUI are parallel arrays and the first
    /// match wins: with spriteType {3, 5}, type 5 returns devicesSprites[1], and an unmatched type
    /// falls back to SlaveSprite.
    /// </summary>
    public Sprite _GetSprite(int type)
    {
        for (int i = 0; i < instance.spriteType.Length; i++)
        {
            if (instance.spriteType[i] == type)
            {
                return instance.devicesSprites[i];
            }
        }

        return SlaveSprite;
    }

    /// <summary>
    /// Searches the same spriteType array but picks from devicesSpritesHeadbandUI, so that array
    /// needs an entry at every matched index.
    /// </summary>
    public Sprite _GetSpriteHeadbandUI(int type)
    {
        for(int i = 0; i < instance.spriteType.Length; i++)
        {
            if(instance.spriteType[i] == type)
            {
                return instance.devicesSpritesHeadbandUI[i];
            }
        }

        return SlaveSprite;
    }
}
