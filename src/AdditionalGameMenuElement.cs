/*
 * Base component for the rotating panels; ShouldShow in AdditionalGameMenu reads the type field to
 * decide whether each panel is shown.
 */
using System;
using UnityEngine;

public class AdditionalGameMenuElement : MonoBehaviour
{
    public Action shouldShow;
    public enum type_of_gameMenuElement
    {
        controlPoint, leadershipScore, leadershipKills, leadershipWeaponRace, vampiresMode
    };
    public type_of_gameMenuElement type;


    
}
