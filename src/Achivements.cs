/*
 * Finds an achievement UI entry by its type with a linear scan of the serialized list, returning
 * the first match.
 */
using System.Collections.Generic;
using UnityEngine;

public class Achivements : MonoBehaviour
{
    [SerializeField] List<AchivementUI> achives;

    public AchivementUI GetAchive(AchiveType type)
    {
        for (int i = 0; i < achives.Count; ++i)
        {
            if (achives[i].type == type)
            {
                return achives[i];
            }
        }
        // Callers must handle the null result for a type with no entry.
        Debug.Log("Achivement Is Null");
        return null;
    }
}
