/*
 * Drives one row of the saved-games list. Init binds a Game and shows its number, name and start
 * time. The row button loads that game through GameLoader, the delete button asks the game to
 * delete itself, and SetBackground alternates two row colors.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameSaveUI : MonoBehaviour {
    [SerializeField] private Image background;
    [SerializeField] private Button button;
    [SerializeField] private Button deleteButton;

    [SerializeField] private Text number;
    [SerializeField] private Text saveName;
    [SerializeField] private Text saveDate;

    [SerializeField] private Color color1;
    [SerializeField] private Color color2;

    private Color defaultColor;
    private Game currentGame;

    private void Start() {
        button.onClick.AddListener(SelectThis);
        deleteButton.onClick.AddListener(DeleteThis);
    }

    public void Init(int index, Game game) {
        currentGame = game;
        // The displayed number is 1-based, so index 0 shows "1".
        number.text = (index + 1).ToString();
        saveName.text = game.info.name;
        saveDate.text = game.info.m_startGameTime_string;
    }

    private void SelectThis() {
        GameLoader.LoadGame(currentGame);
    }
    private void DeleteThis() {
        currentGame.DeleteGame();
        Debug.Log("Delete game");
    }
    public void SetBackground(int index) {
        // Even indices get color1 and odd ones color2; a negative odd index gives remainder -1 and
        // also falls to color2.
        if (index % 2 == 0) {
            background.color = color1;
            return;
        }

        background.color = color2;
    }
}
