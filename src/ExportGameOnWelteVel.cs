/*
 * Slide-in panel that collects a game name and a polygon name and then exports the current game.
 * Listeners copy each field into gameName and polygonName, and the send button is active only when
 * both are non-empty. Sending builds a GameToExport from GameCycle.CurrentGame,
 * Gameplay.playersList and the game's events. It signs the payload with a hash over the events and
 * passes it to WebManager.SendGame. When the reply arrives, the callback slides the panel away and
 * logs the message.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ExportGameOnWelteVel :  MonoBehaviour
{
    [SerializeField] InputField gameNameField;
    [SerializeField] InputField polygonField;
    [SerializeField] Button sendButton;

    [Header("Container to show")]
    [SerializeField] CanvasGroup thisContainer;
    [SerializeField] RectTransform thisContainerRect;
    [SerializeField] RectTransform pointHide;
    [SerializeField] RectTransform pointShow;

    private string gameName = "";
    private string polygonName = "";

    private void Start()
    {
        // This runs before the listeners below are registered, so the clearing here does not reach
        // CheckFields or the cached names.
        HideCOntainer();
        gameNameField.onValueChanged.AddListener((string msg) =>
        {
            gameName = msg;
            CheckFields();
        });
        polygonField.onValueChanged.AddListener((string msg) =>
        {
            polygonName = msg;
            CheckFields();
        });

        sendButton.onClick.AddListener(SendGameToServer);
    }

    private void CheckFields()
    {
        // The names update on every keystroke. A name of only spaces still counts as filled.
        if(gameName != "" && polygonName != "")
        {
            sendButton.gameObject.SetActive(true);
        }
        else
        {
            sendButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Once Start has attached the listeners, a change to text raises onValueChanged. This resets
    /// the cached names to empty and hides the send button.
    /// </summary>
    public void ClearFields()
    {
        gameNameField.text = "";
        polygonField.text = "";

        gameNameField.text = "";
        polygonField.text = "";
    }

    public void ShowContainer()
    {
        ClearFields();
        Show_Animation();
    }
    public void HideCOntainer()
    {
        ClearFields();
        Hide_Animation();
    }

    private void Show_Animation()
    {
        // The zero-duration move first snaps the panel to the hidden x. The half-second slide
        // toward the shown x then always starts from the same place.
        thisContainerRect.DOLocalMoveX(pointHide.localPosition.x, 0);
        thisContainer.AlphaAndRaycastAndInteractiveToggle(true);
        thisContainerRect.DOLocalMoveX(pointShow.localPosition.x, 0.5f);
    }

    private void Hide_Animation()
    {
        thisContainerRect.DOLocalMoveX(pointHide.localPosition.x, 0.5f);
        // The group is toggled off at once, while the move back to the hidden x still runs for
        // half a second.
        thisContainer.AlphaAndRaycastAndInteractiveToggle(false);
    }

    public void SendGameToServer()
    {
        LoadStatsFromGame(GameCycle.CurrentGame, gameName, polygonName);
    }


    private void LoadStatsFromGame(Game currentGame, string gameName, string polygonName)
    {
        // Only null names stop the export here. Empty names are kept out by the send button's
        // visibility alone.
        if (gameName is null || polygonName is null)
            return;

        GameToExport gameToExport = new GameToExport();

        /////////// Auth 
        gameToExport.login = ForumClub.CLUB_NAME;
        gameToExport.hash = ForumClub.CLUB_PASSWORD;
        // The club's login and hash come from ForumClub constants, and the payload format is
        // tagged as version 1.
        gameToExport.version = 1;

        ///// Game info
        gameToExport.game_info = new GameToExport.GameInfo();
        gameToExport.game_info.winning_player_ID = -1;
        gameToExport.game_info.winning_team_ID = -1;
        // No winner is worked out from the game. The team stays 0 and the player stays -1.
        gameToExport.game_info.winning_team_ID = 0;

        gameToExport.game_info.name = gameName;
        gameToExport.game_info.poligon = polygonName;
        try
        {
            // Start time is in Unix seconds, the duration in seconds. If reading the game times
            // throws, the start is now and the duration one hour.
            gameToExport.game_info.date_start_game = (int)new DateTimeOffset(currentGame.info.StartGameTime).ToUnixTimeSeconds();
            // The duration is end minus start in whole seconds. A start of 1,000,000 and an end of
            // 1,005,400 give 5,400.
            gameToExport.game_info.duration_of_the_game = (int)new DateTimeOffset(currentGame.info.EndGameTime).ToUnixTimeSeconds() - (int)new DateTimeOffset(currentGame.info.StartGameTime).ToUnixTimeSeconds();
        }
        catch
        {
            gameToExport.game_info.date_start_game = (int)new DateTimeOffset(DateTime.Now).ToUnixTimeSeconds();
            gameToExport.game_info.duration_of_the_game = 3600;
        }


        ///// Количество команд
        int teamCount = 4;
        // Four teams are always sent. id_in_stat runs 0 to 3, id_global runs 0, -1, -2, -3, and
        // each name carries its index.
        gameToExport.teams = new GameToExport.Team[teamCount];
        for (int i = 0; i < 4; i++)
        {
            gameToExport.teams[i] = new GameToExport.Team();
            gameToExport.teams[i].id_in_stat =  i;
            gameToExport.teams[i].id_global = - i;
            gameToExport.teams[i].name = "Команда " + i.ToString();
        }

        //// Players
        gameToExport.players = new GameToExport.PlayerExport[Gameplay.playersList.Count];
        for (int i = 0; i < Gameplay.playersList.Count; i++)
        {
            gameToExport.players[i] = new GameToExport.PlayerExport();
            gameToExport.players[i].Set(Gameplay.playersList[i]);
            // A player whose global id is 0 or -1 is sent with id_global -10.
            if(gameToExport.players[i].id_global == 0 || gameToExport.players[i].id_global == -1)
                gameToExport.players[i].id_global = -10;
        }

        //// Events
        List<EventPacket> eventsList = currentGame.AllEvents;
        List<GameToExport.Event> exportedEvents = new List<GameToExport.Event>();
        // Packets that EventConverter rejects come back null and are dropped, so the exported
        // array can be shorter than AllEvents.
        for (int i = 0; i < eventsList.Count; i++)
        {
            GameToExport.Event exportedEvent = EventConverter.Convert(eventsList[i]);
            if (exportedEvent != null)
            {
                exportedEvents.Add(exportedEvent);
            }
        }
        gameToExport.events = new GameToExport.Event[exportedEvents.Count];
        for (int i = 0; i < exportedEvents.Count; i++)
        {
            gameToExport.events[i] = new GameToExport.Event();
            gameToExport.events[i] = exportedEvents[i];
        }
        

        //// Game hash
        for (int i = 0; i < gameToExport.events.Length; i++)
        {
            // hash_game starts null, and C# concatenation treats that as empty. Each event adds
            // the decimal text of dtevent plus idplayer, so dtevent 1,000,090 with player 3 adds
            // "1000093". A fixed suffix is appended before the string goes through
            // WebManager.CreateMD5_1.
            gameToExport.hash_game += (gameToExport.events[i].dtevent + gameToExport.events[i].idplayer).ToString();
        }
        gameToExport.hash_game += "HASH_SALT_PLACEHOLDER";
        gameToExport.hash_game = WebManager.CreateMD5_1(gameToExport.hash_game);
        // The panel hides only once the reply callback runs, whatever the message says.
        WebManager.SendGame(gameToExport, (msg) =>
        {
            Hide_Animation();
            Debug.Log(msg);
        });
    }

}
