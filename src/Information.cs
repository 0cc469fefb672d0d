/*
 * Holds a player's current and maximum health, armor and life counts as serializable fields.
 */
using UnityEngine;


[System.Serializable]
public class Information
{
    public int      currentHealth;
    public int      maxHealth;

    public int      currentArmor;
    public int      maxArmor;

    public int      currentLife;
    public int      maxLife;
}
