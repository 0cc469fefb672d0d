/*
 * Lists, saves and deletes games stored as folders under Application.dataPath/Games. Three seconds
 * after Start it scans each game folder behind a loading bar, reading info, then event packs, then
 * players. Each path through that chain ends in a call to OnGameLoad, which adds UI for newly
 * complete games and hides the bar once the number of finished folders reaches the folder count.
 * Saving writes the same layout under a folder named from the game's name and UID. Deleting
 * removes both the list entry and that folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Saver;

public class GameSaver : MonoBehaviour {

    public static GameSaver instance;
    [SerializeField] private GameSaverUIHandler gameSaverUIHandler;
    [SerializeField] private Transform containerToLoad;
    [SerializeField] private GameObject LoadBarPrefab;
    private GameObject currentLoadBar;

    /// <summary>
    /// gamesToLoad is the folder count of the current scan and gamesAlreadyLoad counts OnGameLoad
    /// calls; the bar is hidden when they become equal.
    /// </summary>
    private int gamesToLoad;
    private int gamesAlreadyLoad;
    private string FolderGames = "Games";
    private string FolderEvents = "Events";
    private string FolderPlayers = "Players";
    public List<Game> allSavedGames = new List<Game>();


    /// <summary>
    /// Holds every Game whose info loaded, complete or not, and it is added before events and
    /// players load. OnGameLoad rescans it on each call, so a game completed during another
    /// folder's chain still gets its UI on a later call.
    /// </summary>
    private List<Game> gamesLoad = new List<Game>();


    private void Awake() {
        if (instance != null) {
            Destroy(instance);
        }
        instance = this;
    }

    private IEnumerator Start() {
        yield return new WaitForSeconds(3);
        LoadGamesJson();
    }

    private void ShowLoading() {
        currentLoadBar = Instantiate(LoadBarPrefab, containerToLoad);
    }
    private void HideLoading() {
        Destroy(currentLoadBar);
    }

    public void LoadGamesJson() {
        ShowLoading();

        gamesToLoad = 0;
        string dir = Path.Combine(Application.dataPath, FolderGames);
        // With no Games folder, or no subfolders in it, the bar is hidden at once and gamesToLoad
        // stays 0.
        if (!Directory.Exists(dir)) {
            OnLoadAllGamesComplete();
            return;
        }
        string[] games = Directory.GetDirectories(dir);
        if (games == null || games.Length == 0) {
            OnLoadAllGamesComplete();
            return;
        }
        gamesToLoad = games.Length;
        foreach (var game in games) {
            LoadGame(game, OnGameLoad);
        }
        return;
    }

    private void OnGameLoad() {
        for (int i = 0; i < gamesLoad.Count; i++) {
            // Contains prevents duplicate rows, since the whole list is rescanned on every
            // callback; games not yet FullyLoaded are left for a later call.
            if (!allSavedGames.Contains(gamesLoad[i]) && gamesLoad[i].FullyLoaded) {
                CreateGameUI(gamesLoad[i]);
            }
        }
        gamesAlreadyLoad++;
        if (gamesAlreadyLoad == gamesToLoad) {
            OnLoadAllGamesComplete();
        }
    }
    private void OnLoadAllGamesComplete() {
        HideLoading();
    }

    private void LoadGame(string path, Action callback) {

        string eventsPath = Path.Combine(path, FolderEvents);
        string playersPath = Path.Combine(path, FolderPlayers);
        string infoPath = Path.Combine(path, "Info.json");

        // A folder missing any of the three parts counts as done without creating a Game, so the
        // completion count still advances.
        if (Directory.Exists(eventsPath) && Directory.Exists(playersPath) && File.Exists(infoPath)) {
            LoadInfoFile(path, callback);
        }
        else {
            callback?.Invoke();
        }
    }

    private void LoadInfoFile(string path, Action callback) {
        Saver.Saver.Load_New_ByFullPath(Path.Combine(path, "Info.json"), (GameInfo info) => {
            // A null info result skips event and player loading but still reports the folder as
            // done.
            if (info != null) {

                Game game = new Game();
                game.info = info;

                gamesLoad.Add(game);
                LoadEvents(path, game, callback);
                return;
            }
            callback?.Invoke();
        }); ;
    }

    private void LoadEvents(string path, Game game, Action callback) {
        string[] allFiles = Saver.Saver.LoadFolder(Path.Combine(path, FolderEvents));
        List<string> list = new List<string>();
        for (int i = 0; i < allFiles.Length; i++) {
            if (Path.GetExtension(allFiles[i]) == ".json") {
                list.Add(allFiles[i]);
            }
        }
        string[] allEvents = list.ToArray();
        for (int i = 0; i < allEvents.Length; i++) {
            string current = allEvents[i];
            string Extension = Path.GetExtension(current);
            if (Extension == ".json") {
                // Only the last two .json files, in the order LoadFolder returns them, are read,
                // and each earlier file adds a null pack. With five files, indices 0 to 2 add null
                // and indices 3 and 4 are loaded.
                if (allEvents.Length - i <= 2) {
                    Saver.Saver.Load_New_ByFullPath_List(current, (List<EventPacket
                        > events) => {
                            game.gameEvents.AddPackEvents(events);
                        });
                } else {
                    game.gameEvents.AddPackEvents(null);
                }
            }
        }
        LoadPlayers(path, game, callback);
    }

    private void LoadPlayers(string path, Game game, Action callback) {
        string[] allFiles = Saver.Saver.LoadFolder(Path.Combine(path, FolderPlayers));
        List<string> list = new List<string>();
        for (int i = 0; i < allFiles.Length; i++) {
            if (Path.GetExtension(allFiles[i]) == ".json") {
                list.Add(allFiles[i]);
            }
        }
        string[] allPlayers = list.ToArray();

        // A game with no player files is marked complete as soon as its event loading has been
        // started.
        if (allPlayers.Length == 0) {
            game.FullyLoaded = true;
            callback?.Invoke();
            return;
        }

        for (int i = 0; i < allPlayers.Length; i++) {
            string current = allPlayers[i];
            string Extension = Path.GetExtension(current);
            int index = i;
            if (Extension == ".json") {
                Saver.Saver.Load_New_ByFullPath(current, (Player_Game player) => {
                    // Completion and the OnGameLoad call come from the callback of the last file
                    // in the list.
                    if (index == allPlayers.Length - 1) {
                        game.FullyLoaded = true;
                        callback?.Invoke();
                    }
                    if (player != null) {
                        game.gamePlayers.players.Add(player);
                    }
                });
            } else {
                if (index == allPlayers.Length - 1) {
                    game.FullyLoaded = true;
                    callback?.Invoke();
                }
            }
        }
    }

    /// <summary>
    /// Создает UI игры в лобби.
    /// </summary>
    private void CreateGameUI(Game game) {
        if (game == null) { return; }

        ConstructGame(game);

        gameSaverUIHandler.AddGame(game);
        allSavedGames.Add(game);
    }

    private void DeleteGameUI(Game game) {
        if (game == null) { return; }
        gameSaverUIHandler.DeleteGame(game);
        allSavedGames.Remove(game);
    }

    public void AutoSave() {
        // Saves only when GameCycle has a current game.
        GameCycle.CurrentGame?.SaveGame();
    }

    public static void SaveGame(Game game) {
        instance.SaveGame_(game);
    }
    public void SaveGame_(Game game) {
        if (game == null) { return; }
        string folderGames = Path.Combine(Application.dataPath, FolderGames);

        if (!Directory.Exists(folderGames)) {
            Directory.CreateDirectory(folderGames);
        }

        // The folder name is the game name, an underscore and the UID in uppercase hex, so name
        // Match with UID 255 gives Match_FF; DeleteGame_ rebuilds the same name to find the
        // folder.
        string gameFolderName = game.info.name + "_" + game.info.UID.ToString("X");
        string thisGamePath = Path.Combine(folderGames, gameFolderName);
        if (!Directory.Exists(thisGamePath)) {
            Directory.CreateDirectory(thisGamePath);
        }

        string eventsFolder = Path.Combine(thisGamePath, FolderEvents);
        if (!Directory.Exists(eventsFolder)) {
            Directory.CreateDirectory(eventsFolder);
        }

        string playersFolder = Path.Combine(thisGamePath, FolderPlayers);
        if (!Directory.Exists(playersFolder)) {
            Directory.CreateDirectory(playersFolder);
        }

        // Save game info
        Saver.Saver.Save_New_fullPath("Info", thisGamePath, game.info, "json");

        // Save events
        for (int i = 0; i < game.gameEvents.events.Count; i++) {
            // File numbers follow pack position from 1, padded so that name order is page order,
            // and null packs leave gaps: packs [a, null, b] write Events_0001 and Events_0003.
            List<EventPacket> pack = game.gameEvents.events[i];
            if (pack == null) { continue; }
            Saver.Saver.Save_New_fullPath<EventPacket>($"Events_{i + 1:D4}", eventsFolder, pack, "json");
        }

        // Save players
        for (int i = 0; i < game.gamePlayers.players.Count; i++) {
            Player_Game player = game.gamePlayers.players[i];
            if (player == null) { continue; }
            // Each player gets a file named by its id, and LoadPlayers later reads every .json
            // file in this folder regardless of its name.
            Saver.Saver.Save_New_fullPath($"Player_{player.id}", playersFolder, player, "json");
        }
    }

    public static void DeleteGame(Game game) {
        instance.DeleteGame_(game);
    }
    public void DeleteGame_(Game game) {
        if (game == null) { return; }

        // The list row and entry are removed even when no folder is found on disk.
        DeleteGameUI(game);

        string folderGames = Path.Combine(Application.dataPath, FolderGames);
        if (!Directory.Exists(folderGames)) {
            return;
        }
        string gameFolderName = game.info.name + "_" + game.info.UID.ToString("X");
        string thisGamePath = Path.Combine(folderGames, gameFolderName);
        if (!Directory.Exists(thisGamePath)) {
            return;
        }
        // A recursive delete removes Info, Events and Players together.
        Directory.Delete(thisGamePath, true);
    }

    /// <summary>
    /// Counts only games that reached the UI list, not every folder scanned.
    /// </summary>
    public static int LastGameCount {
        get { return instance.allSavedGames.Count; }
    }

    private void ConstructGame(Game game) {
        System.DateTime startGameTime;
        // TryParse yields DateTime.MinValue for a missing or malformed string instead of throwing.
        System.DateTime.TryParse(game.info.m_startGameTime_string, out startGameTime);
        game.info.StartGameTime = startGameTime;

        System.DateTime endGameTime;
        System.DateTime.TryParse(game.info.m_endGameTime_string, out endGameTime);
        game.info.EndGameTime = endGameTime;
    }
}
