/*
 * Base class for leaderboard panels that hold an ordered list of player rows. Init runs the
 * overridable UpdateLeaders, and SetPlayer fills one row, ignoring indices past the end of the
 * list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeadershipContainer : AdditionalGameMenuElement
{
    [SerializeField]
    protected List<PlayerLeadershipUI> playerLeaderships;


    public void SetPlayer(Player player, int index)
    {
        if(index >= playerLeaderships.Count)
        {
            return;
        }
        playerLeaderships[index].SetPlayer(player);
    }

    public virtual void Init()
    {
        UpdateLeaders();
    }

    protected virtual void UpdateLeaders()
    {

    }
}
