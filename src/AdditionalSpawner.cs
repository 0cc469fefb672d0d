/*
 * Registers control points as game-side objects once per uid, keeping them in a static list that
 * all instances share. Each add or removal is mirrored in the game menu and the team admin menu.
 * Awake makes the newest component the static instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdditionalSpawner : MonoBehaviour
{
    public static List<ControlPointGame> gameCP = new List<ControlPointGame>();
    public static AdditionalSpawner instance;

    [SerializeField] private AdditionalGameMenu AdditionalGameMenu;
    [SerializeField] private AdditionalTeamAdminUI additionalAdminMenuTeam;

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(instance);
        }
        instance = this;
    }

    public void SpawnControlPoint(ControlPoint point)
    {
        // A point whose uid is already registered is ignored, so a repeated call creates no second
        // entry or menu row.
        if(AlreadyHave(point))
        {
            return;
        }

        ControlPointGame cp = new ControlPointGame();
        cp.Init(point);
        gameCP.Add(cp);

        // DeleteControlPoint relies on this back-reference to find the entry and the menu rows to
        // remove.
        point.gamePoint = cp;

        AdditionalGameMenu.CreateControlPoint(cp);

        additionalAdminMenuTeam.AddDevice(point);
    }

    public void DeleteControlPoint(ControlPoint point)
    {
        AdditionalGameMenu.DeleteControlPoint(point.gamePoint);
        additionalAdminMenuTeam.DeleteDevice(point);
        gameCP.Remove(point.gamePoint);
    }

    private bool AlreadyHave(ControlPoint point)
    {
        for(int i =0; i < gameCP.Count; ++i)
        {
            if (gameCP[i].controlPoint.uid == point.uid)
            {
                return true;
            }
        }
        return false;
    }
}
