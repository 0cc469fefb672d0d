/*
 * Holds the game list behind a recycling ScrollView. Start registers the count and fill callbacks.
 * AddGame and DeleteGame change the list, then ask the view to refresh, and the view calls
 * updateFunc for each visible item.
 */
using System;
using System.Collections.Generic;
using AillieoUtils;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class ScrollGame : MonoBehaviour
{
    [SerializeField]
    private ScrollView scrollView;

    private List<Game> games = new List<Game>();

    private void Start()
    {
        scrollView.SetUpdateFunc(updateFunc);
        scrollView.SetItemCountFunc(ItemCount);
    }

    private int ItemCount()
    {
        return games.Count;
    }

    private void updateFunc(int index, RectTransform item)
    {
        // Skips indexes past the list; with three games, index 3 returns here.
        if (index >= games.Count)
        {
            return;
        }

        Game game = games[index];
        
        var newGameSave = item.GetComponent<GameSaveUI>();
        item.gameObject.SetActive(true);
        newGameSave.Init(index,game);
        newGameSave.SetBackground(index);
    }

    public void AddGame(Game game)
    {
        games.Add(game);
        scrollView.UpdateData(false);
    }

    public void DeleteGame(Game game)
    {
        // Removes only the first matching game; an absent game leaves the list unchanged, yet the
        // view still refreshes.
        games.Remove(game);
        scrollView.UpdateData(false);
    }
}
