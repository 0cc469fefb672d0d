/*
 * Vampires panel: Init clears the container and creates one VampireTeamUI per team in
 * Gameplay.teams, so a repeated Init rebuilds the list instead of adding to it.
 */
using UnityEngine;

public class VampiresModeGameMenu : AdditionalGameMenuElement
{
    [SerializeField]
    private VampireTeamUI VampireTeamUI;
    [SerializeField]
    private Transform container;

    public void Init()
    {
        type = type_of_gameMenuElement.vampiresMode;
        container.DestroyAllChildren();
        foreach (var t in Gameplay.teams)
        {
            var ui = Instantiate(VampireTeamUI, container);
            ui.Init(t);
        }
    }
}
