using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// подключен к кнопке в группы разогрева
/// </summary>
public class ShowPlayersAdminReordable : MonoBehaviour
{

    public void Click()
    {
        ShowPlayers();
    }

    //показать имена игроков в экземплярах ПК
    private void ShowPlayers()
    {
        // Four teams are assumed; Gameplay.teams must hold at least four entries.
        for (int i = 0; i < 4; i++)//тут можно было так как нет привязки к глобальной переменной при инициализации
        {
            for (int j = 0; j < Gameplay.teams[i].players.Count; j++)
            {
                Gameplay.teams[i].players[j].playerUIAdmin.ShowInfo(false);
            }
        }
    }
}
