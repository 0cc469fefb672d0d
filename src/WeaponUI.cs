/*
 * Holds a weapon sprite and its type code as public fields for other components to read. It has no
 * behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponUI : MonoBehaviour
{
    public Sprite weaponSprite;
    public int weaponType;
}
