/*
 * Keeps a static GameSettings instance, set in Awake. Game time and the current scenario live on
 * the AdminMenuManager, and setting gameTime also writes the value there.
 */
using DG.Tweening;
using UnityEngine;
using UpdaterUI.ScenarioBundle;

public class GameSettings : MonoBehaviour {
	public static GameSettings instance;
	
	private int _gameTime;

	[Header("UI updaters")] [SerializeField]
	private AdminMenuManager adminMenuManager;

	[HideInInspector]
	public int gameTime{
		get => _gameTime;
		set
		{
			_gameTime = value;
			adminMenuManager.currentTime = _gameTime;
		}
	}

	[HideInInspector]
	public Scenario currentScenario => adminMenuManager.currentScenario;

	public static Scenario CurrentScenario
	{
		// Reads through instance, so this throws if no GameSettings has run Awake yet.
		get => instance.adminMenuManager.currentScenario;
	}

	private void Awake()
	{
		
		if (instance != null)
		{
			Destroy(instance);
		}
		
		instance = this;
	}
}
