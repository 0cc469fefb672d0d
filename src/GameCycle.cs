/*
 * Runs the game's state machine and its timer, and defines the serializable round and player
 * records kept for analytics. GameCycle is a scene singleton, and its static CurrentGame and
 * gameState read through instance. StartGame starts a warmup countdown of startDelay seconds; when
 * it runs out, EndWarmup loads roundTime and calls StartRound. While the timer runs, CheckTime
 * counts down whole seconds, ticks additional objects, plays last-seconds sounds and autosaves
 * every 60 ticks. When the round time drops below zero, it ends the round through StopGame. Pause,
 * resume, stop and end each set gameState, refresh the buttons, notify Handler and the static
 * events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Round
{
    public List<Player_Round> playersRound;

    public List<int> playersOnStart;

    public List<int> playersOnEnd;

    public List<EventPacket> events = new List<EventPacket>();

    public DateTime StartRoundTime;

    public DateTime StopRoundTime;

    /// <summary>
    /// Records the ids of the players present and the local start time. StopRound later fills
    /// playersOnEnd and StopRoundTime.
    /// </summary>
    public Round(List<Player> players) // конструктор раунда
    {
        playersOnStart = new List<int>();
        for (int i = 0; i < players.Count; i++)
        {
            playersOnStart.Add(players[i].id);
        }
        StartRoundTime = DateTime.Now;
    }

    public void SetEvent(EventPacket pack)
    {
        // Stores pack.Copy() rather than the packet itself.
        events.Add(pack.Copy());
    }

    public void StopRound(List<Player> players) // Остановка раунда
    {
        playersOnEnd = new List<int>();

        for (int i = 0; i < players.Count; i++)
        {
            playersOnEnd.Add(players[i].id);
        }
        StopRoundTime = DateTime.Now;
    }


}


/// <summary>
/// A snapshot of one player for a round: a clone of the statistics plus identity and rating fields
/// taken from the profile.
/// </summary>
[System.Serializable]
public class Player_Round  // класс игрока для заполнения во время РАУНДА
{
    public PlayerStat statistic;
    public int id;
    public string name;
    public int welteVelID;
    public int welteVelRating;

    public void SetPlayer(Player player)
    {
        statistic = player.statistic.Clone();
        id = player.id;
        name = player.profile.name;
        welteVelID = player.profile.welteVelID;
        welteVelRating = player.profile.welteVelRating;
    }

    /// <summary>
    /// The fresh PlayerStat is replaced at once by the clone that SetPlayer takes.
    /// </summary>
    public Player_Round(Player player)
    {
        statistic = new PlayerStat();
        SetPlayer(player);
    }
}

/// <summary>
/// Like Player_Round, but it also records the team, and it takes id from the profile rather than
/// from the player.
/// </summary>
[System.Serializable]
public class Player_Game // класс игрока для заполнения во время ИГРЫ
{
    public PlayerStat statistic;
    public int id;
    public string name;
    public int welteVelID;
    public int welteVelRating;
    public int team;

    public void SetPlayer(Player player)
    {
        statistic = player.statistic.Clone();
        id = player.profile.id;
        name = player.profile.name;
        welteVelID = player.profile.welteVelID;
        welteVelRating = player.profile.welteVelRating;
        team = player.team;
    }

    public Player_Game(Player player)
    {
        statistic = new PlayerStat();
        SetPlayer(player);
    }

}

public class GameCycle : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. The static properties below dereference it, so they need an active GameCycle.
    /// </summary>
    public static GameCycle instance;
    //параметры игры--------------------------------------------------------------------
    [SerializeField] 
    private Gameplay gameplay;
    [SerializeField]
    private GameAutomatic gameAutomatic;

    [SerializeField]
    private Handler handler;

    [SerializeField]
    private RadiobaseHandler radiobaseHandler;

    [SerializeField]
    private GameStateButtons stateButtons;

    [SerializeField]
    private AdminMenuManager adminMenuManager;

    [SerializeField]
    private PopUpSpawner popUpSpawner;

    [SerializeField]
    private PlayerAchievements playerAchievements;
    

    /// <summary>
    /// Each of these is raised at the end of its transition method, after state, buttons and
    /// devices have been updated.
    /// </summary>
    public static Action onStartGame;
    public static Action onStartRound;
    public static Action onPauseRound;
    public static Action onResumeRound;
    public static Action onStopRound;
    public static Action onEndGame;

    [SerializeField]
    private PackageDistribution packageDistribution;

    private GameState _gameState;
    [HideInInspector]
    private Game m_currentGame;
    

    public static Game CurrentGame
    {
        get
        {
            return GameCycle.instance.m_currentGame;
        }
        private set
        {
            GameCycle.instance.m_currentGame = value;
        }
    }

    /// <summary>
    /// Gives instance-side access to the same field as CurrentGame, but with a public setter.
    /// </summary>
    public Game currentGame
    {
        get
        {
            return m_currentGame;
        }
        set
        {
            GameCycle.instance.m_currentGame = value;
        }
    }
    
    public static GameState gameState
    {
        get
        {
            return GameCycle.instance._gameState;
        }
        private set
        {
            GameCycle.instance._gameState = value;
        }
    }


    /// <summary>
    /// While true, Update calls CheckTime every frame. Pause, stop and end clear it; start and
    /// resume set it again.
    /// </summary>
    private bool timeIsRunning;
    /// <summary>
    /// True during the pre-round countdown. It decides what happens when currentTime drops below
    /// zero, and it suppresses the last-seconds sounds.
    /// </summary>
    private bool warmupTime;
    /// <summary>
    /// Seconds gathered since the last whole-second tick. The remainder is kept, so ticks do not
    /// drift.
    /// </summary>
    private float secondCounter;
    //---------------------------------------------------------------------------------
    #region MonoBehaviour
    private void Awake()
    {
        if (GameCycle.instance != null)
        {
            Destroy(GameCycle.instance);
        }
        GameCycle.instance = this;
    }

    private void Start()
    {
        // Autosave is hooked to onSaveTime here, so GameSaver.instance must exist by the time this
        // Start runs.
        onSaveTime += GameSaver.instance.AutoSave;
    }
    #endregion

    public void StartGame() // Создание экземпляр класса игры->Старт игры
    {
        PackageManager.playerToStat = Gameplay.playersList;
        warmupTime = true;

        // An unfinished game is kept, so further rounds are added to it. A new Game is made only
        // when none exists or the last one is over.
        if (currentGame == null || currentGame.info.gameOver)
        {
            currentGame = new Game(PackageManager.playerToStat);
        }

        popUpSpawner.HidePopUp();

        // Starts the countdown at startDelay; the round itself begins later, from EndWarmup.
        StartGameTime();
        adminMenuManager.ApplyStartSettings();

        if (adminMenuManager.currentScenario.generalSettings.applyOnWarmup)
        {
            adminMenuManager.ApplyScenarioSettings();
        }


        onStartGame?.Invoke();
        onStartRound?.Invoke();
    }

    public void StartRound() // Старт раунда два необходимых метода, запустить таймер и создать класс раунда 
    {
        gameState = GameState.Play;
        SoundManager.BackgroundFadeToGame();

        stateButtons.RefreshButtons(GameState.Play);
        currentGame.StartRound(PackageManager.playerToStat); // Создает в масиве класса игры информацию о начале раунда (кол-во игроков в начале)

        // After currentGame.StartRound, a single entry in rounds means this is the first round, so
        // the game-start sound plays instead of the round-start one.
        if(currentGame.rounds.Count == 1)
        {
            SoundManager.Play_game_start();
        }
        else
        {
            SoundManager.Play_round_start();
        }

        radiobaseHandler.StopSearchPlayers();
        handler.StartGameAll(null);
        gameAutomatic.StartAutomaticGame();
        playerAchievements.OnRoundStart();
        onStartRound?.Invoke();
    }

    public void PauseGame()
    {
        gameState = GameState.Pause;
        SoundManager.Play_round_pause();

        StopGameTime();
        stateButtons.RefreshButtons(GameState.Pause);

        // Player search runs only outside active play: pause and round stop start it, while round
        // start and resume stop it.
        radiobaseHandler.StartSearchPlayers();
        handler.PauseGameAll(delegate (Base msg) { });
        gameAutomatic.StartAutomaticGame();

        onPauseRound?.Invoke();
        

    }

    public void UnPauseGame()
    {
        gameState = GameState.Play;
        SoundManager.Play_round_unPause();

        ContinueGameTime();
        stateButtons.RefreshButtons(GameState.Play);

        radiobaseHandler.StopSearchPlayers();
        handler.ResumeAll(delegate (Base msg) { });
        gameAutomatic.StartAutomaticGame();

        onResumeRound?.Invoke();
    }

    public void StopGame() // Остановка раунда, ставит на паузу таймер и запоминает минимальную информацию об игроках 
    {
        gameState = GameState.AfterRound;
        SoundManager.Play_round_end();
        SoundManager.BackgroundFadeToMenu();

        StopGameTime();
        stateButtons.RefreshButtons(GameState.AfterRound);

        radiobaseHandler.StartSearchPlayers();

        if (currentGame != null)
        {
            currentGame.StopRound(PackageManager.playerToStat); // необходимая информация для аналитики
        }
        playerAchievements.OnRoundEnd();
        handler.StopRoundAll();
        gameAutomatic.StartAutomaticGame();

        onStopRound?.Invoke();
    }

    public void EndGame()
    {
        gameState = GameState.AfterGame;
        SoundManager.Play_round_stop();

        StopGameTime();
        stateButtons.RefreshButtons(GameState.AfterGame);

        if (currentGame != null)
        {
            currentGame.StopGame();
        }

        handler.StopGameAll();
        playerAchievements.OnGameEnd();
        onEndGame?.Invoke();
    }

    /// <summary>
    /// The last threshold second for which a last-seconds sound was played, or -1. It keeps the
    /// same sound from playing twice for one second value.
    /// </summary>
    int alreadyPlayLastTime = -1;

    /// <summary>
    /// Seconds left in the current phase, warmup or round. It can reach -1 before the phase ends.
    /// </summary>
    public float currentTime {
        get;
        set;
    }
    void Update()
    {
        if (timeIsRunning)
        {
            CheckTime();
        }
    }

    void StartGameTime()
    {
        timeIsRunning = true;
        stateButtons.RefreshButtons(GameState.Play);
        currentTime = adminMenuManager.startDelay;
        SoundManager.PlayCountDown(currentTime);
    }

    void ContinueGameTime()
    {
        timeIsRunning = true;
    }

    void StopGameTime()
    {
        timeIsRunning = false;
    }

    void EndWarmup()
    {
        warmupTime = false;
        currentTime = adminMenuManager.roundTime; // старт раунда
        // timeIsRunning is still true, so the round countdown goes on from the next frame.
        StartRound();
        
    }

    // Сохранение каждые 60 секунд
    int m_saveCounter;
    /// <summary>
    /// Each increment that reaches 60 raises onSaveTime and resets the count to 0, so autosave runs
    /// every 60 timer seconds, warmup included. Nothing here resets the count between rounds.
    /// </summary>
    private int saveCounter
    {
        get
        {
            return m_saveCounter;
        }
        set
        {
            m_saveCounter = value;
            if(m_saveCounter >= 60)
            {
                onSaveTime?.Invoke();
                m_saveCounter = 0;
            }
        }
    }

    Action onSaveTime;

    void CheckTime()
    {

        secondCounter += Time.deltaTime;
        // Fires at most one tick per frame. For example, with secondCounter at 0.98 and a 0.05 s
        // frame, it becomes 1.03, one tick fires and 0.03 carries over.
        if (secondCounter > 1f)
        {
            secondCounter--;
            currentTime = currentTime - 1;
            saveCounter = saveCounter + 1;
            // The admin display gets the value from before the decrement; for example, currentTime
            // 9 shows 10.
            adminMenuManager.currentTime = (int)(currentTime + 1);

            Tick(); // Update для аддитивных, срабатывает каждую секунду 


            if (!warmupTime)
            {
                CheckForEvents();
            }
        }

        // Checked every frame, not only on ticks. With an integer startDelay of 5, the warmup ends
        // on the sixth tick, when currentTime reaches -1.
        if (currentTime < 0)
        {
            if (warmupTime)
            {
                EndWarmup();
                return;
            }
            StopGameTime();
            // Called only when the round ends by timer, before StopGame.
            packageDistribution.CheckForStopAfterTime();

            StopGame(); // В случае окончания раунда

        }
    }

    /// <summary>
    /// Plays a last-seconds sound when currentTime equals a value in SoundManager.TimeLastTime.
    /// Thresholds are scanned from the largest down. Reaching a value below the current time ends
    /// the scan, and if the current second is not marked as played, the marker resets to -1. For
    /// example, with 60, 30 and 10: at 30 the 30 sound plays and the marker becomes 30. At 29 the
    /// scan stops at 10 and resets the marker.
    /// </summary>
    void CheckForEvents()
    {
        // A sorted copy, so the times stay paired with their clips.
        int[] arr = (int[])SoundManager.TimeLastTime.Clone();
        Array.Sort(arr); // отсноление к неубыванию
        Array.Reverse(arr); // отсноление к невозрастанию

        for (int i = 0; i < arr.Length; i++)
        {
            if (currentTime > arr[i])
            {
                if(alreadyPlayLastTime == currentTime)
                {
                    break;
                }
                alreadyPlayLastTime = -1;
                return;
            }
            else if(currentTime == arr[i])
            {
                if(alreadyPlayLastTime == currentTime)
                {
                    break;
                }
                
                SoundManager.Play_last_sound(arr[i]);
                alreadyPlayLastTime = (int)currentTime;
            }
        }
    }

    /// <summary>
    /// Runs once per timer second, during warmup as well as during rounds.
    /// </summary>
    void Tick()
    {
        for (int i = 0; i < AdditionalSpawner.gameCP.Count; i++)
        {
            AdditionalSpawner.gameCP[i].Tick();
        }
    }
}
