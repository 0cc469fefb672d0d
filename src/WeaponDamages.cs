/*
 * Singleton holding a damage value per index. The static getter reads the newest instance's list,
 * so an instance must have awakened and the index must lie within the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponDamages : MonoBehaviour
{
    [SerializeField] private List<int> damage;
    public static WeaponDamages instance;
   
    void Awake()
    {
        if (instance != null) Destroy(instance);
        instance = this;
    }

    public static int GetDamageByIndex(int index)
    {
        return instance.damage[index];
    }

}
