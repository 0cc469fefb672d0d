/*
 * Shows or hides this menu's canvas; showing it also asks the grid spawner to lay out entries for
 * every headband in HeadbandsAdder's list.
 */
using UnityEngine;

public class AllBandsAndTagersMenuSwither : MonoBehaviour, IRightClickSwitcher
{
	[SerializeField] private Canvas canvas;
    [SerializeField] private GridComplectSpawner gridSpawner;

	public void Hide()
	{
		canvas.enabled = false;
	}

	public void Show()
	{
		canvas.enabled = true;
		
		ShowHeadband();
	}

    public void ShowHeadband()
    {
        gridSpawner.SpawnComplects(HeadbandsAdder.instance.allHeadBands);
    }
}
