/*
 * Forwards saved-game additions and deletions to a ScrollGame. AddGames first clears the
 * container, then adds each game from the list in order.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameSaverUIHandler : MonoBehaviour
{
    [SerializeField]
    private Transform container;

    [SerializeField]
    private GameSaveUI prefab;

    [SerializeField]
    private ScrollGame scrollGame;


    public void AddGames(List<Game> games)
    {
        this.container.DestroyAllChildren();
        // A null list returns after the container is cleared, so no games are added.
        if (games == null)
        {
            return;
        }
        foreach (Game game in games)
        {
            this.AddGame(game);
        }
    }

    public void AddGame(Game game)
    {
        scrollGame.AddGame(game);
    }

    public void DeleteGame(Game game)
    {
        scrollGame.DeleteGame(game);
    }
}
