/*
 * Shows only the control buttons that fit a game state. RefreshButtons first hides every button,
 * then shows the set for the given state, so each call replaces the previous layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStateButtons : MonoBehaviour
{
    [SerializeField]
    private Button startButton;
    [SerializeField]
    private Button stopButton;
    [SerializeField]
    private Button endButton;
    [SerializeField]
    private Button pauseButton;
    [SerializeField]
    private Button unPauseButton;
    [SerializeField]
    private Button resultButton;

    [SerializeField]
    private Button stopGameOnStartButton;

    void Start()
    {
        // HideAll also hides stopGameOnStartButton, and no state in RefreshButtons shows it again.
        // So it is visible only until the first refresh.
        HideAll();
        startButton.gameObject.SetActive(true);
        stopGameOnStartButton.gameObject.SetActive(true);
        // Handler.instance must exist when this Start runs.
        stopGameOnStartButton.onClick.AddListener(Handler.instance.StopRoundAll); // Кнопка стоп во вкладке Show
    }

    public void RefreshButtons(GameState state)
    {
        HideAll();
        switch (state)
        {
            case GameState.Play:

                pauseButton.gameObject.SetActive(true);
                stopButton.gameObject.SetActive(true);

                break;
            case GameState.Pause:

                unPauseButton.gameObject.SetActive(true);

                break;
            case GameState.AfterRound:
                startButton.gameObject.SetActive(true);
                endButton.gameObject.SetActive(true);
                break;
            case GameState.AfterGame:
                startButton.gameObject.SetActive(true);
                resultButton.gameObject.SetActive(true);
                break;
            case GameState.BeforeGame:
                startButton.gameObject.SetActive(true);
                break;
            // A state not listed here leaves every button hidden.
            default:
                break;
        }
    }

    void HideAll()
    {
        startButton.gameObject.SetActive(false);
        stopButton.gameObject.SetActive(false);
        endButton.gameObject.SetActive(false);
        pauseButton.gameObject.SetActive(false);
        unPauseButton.gameObject.SetActive(false);
        resultButton.gameObject.SetActive(false);
        stopGameOnStartButton.gameObject.SetActive(false);
    }
}
