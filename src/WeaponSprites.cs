/*
 * Singleton lookup from a weapon type code to its sprite, display name or list index, through
 * three parallel arrays. Each lookup scans weaponsTypes in order, so when a code appears twice the
 * first match wins. On a miss the sprite is the undefined-weapon sprite and the name is null.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponSprites : MonoBehaviour
{
    public static WeaponSprites instance;
    [Header("All weapon sprites")]          public Sprite[] weaponsImages;
    [Header("All weapons type respectively")]  public int[] weaponsTypes;
    [Header("All weapon type names")]  public string[] weaponTypesNames;

    [SerializeField]Sprite _undefinedWeapon;
    public static Sprite undefinedWeapon  { 
        get
        {
            return instance._undefinedWeapon;
        }
    }

    void Awake()
    {
        if (instance != null) Destroy(instance);
        instance = this;
    }

    public static Sprite GetSprite(int type)
    {
        for (int i = 0; i < instance.weaponsTypes.Length; i++)
        {
           if(instance.weaponsTypes[i] == type)
            {
                return instance.weaponsImages[i];
            }
        }
        return instance._undefinedWeapon;
    }

    public static string GetTypeName(int type)
    {
        for (int i = 0; i < instance.weaponsTypes.Length; i++)
        {
            if (instance.weaponsTypes[i] == type)
            {
                return instance.weaponTypesNames[i];
            }
        }
        return null;
    }

    public static int GetIndexByType(int type)
    {
        for (int i = 0; i < instance.weaponsTypes.Length; i++)
        {
            if (instance.weaponsTypes[i] == type)
            {
                return i;
            }
        }
        // A missing type returns 0, the same index as the first entry, so callers cannot tell a
        // miss from a match.
        return 0;
    }
}
