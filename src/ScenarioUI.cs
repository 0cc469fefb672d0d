/*
 * Shows one scenario as a clickable row with its number, name and date, and tracks which row is
 * highlighted. Init and UpdateUI redraw the row and re-attach its listeners. Clicks report the
 * scenario ID through onClick, and the static deselect event lets Select clear every other row
 * before highlighting this one.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UpdaterUI.ScenarioBundle;

public class ScenarioUI : MonoBehaviour
{
	public Scenario currentScenario;

	#region UI
	[SerializeField] private Color defaultColor;
	[SerializeField] private Color evenColor, oddColor, selectBackground;
	[SerializeField] private Image backgroundColor;

	[SerializeField] private Text numberText;
	[SerializeField] private Text nameText;
	[SerializeField] private Text dateText;
	#endregion
	
	private Button button;

	public bool isSelect = false;

	public void Init(Scenario scenario)
	{
		currentScenario = scenario;
		// The row number is the 1-based sibling index, and the background alternates: index 0
		// shows "1" with evenColor, index 1 shows "2" with oddColor.
		int number = transform.GetSiblingIndex();
		numberText.text = (number + 1).ToString();
		defaultColor = number % 2 == 0 ? evenColor : oddColor;

		backgroundColor.color = defaultColor;
		nameText.text = currentScenario.generalSettings.scenarioName;
		currentScenario.generalSettings.GetDate();
		dateText.text = currentScenario.generalSettings.GetDate().ToString("dd:MM:yy, mm:ss"); 

		button = GetComponent<Button>();
		// Listeners are removed before being added, so repeated Init or UpdateUI calls leave
		// exactly one of each.
		RemoveListenersButton();
		AddListenerButton();
	}

	/// <summary>
	/// The parameterless form matches the scenario's argumentless onUpdate event.
	/// </summary>
	void UpdateUI()
	{
		UpdateUI(-1);
	}

	public void UpdateUI(int id = -1)
	{
		// -1 keeps the current ID; any other value replaces it.
		if (id != -1)
		{
			currentScenario.generalSettings.scenarioID = id;
		}

		int number = transform.GetSiblingIndex();
		numberText.text = (number + 1).ToString();
		// A selected row keeps its highlight instead of taking the alternating color.
		if (!isSelect)
		{
			defaultColor = number % 2 == 0 ? evenColor : oddColor;
			backgroundColor.color = defaultColor;
		}

		nameText.text = currentScenario.generalSettings.scenarioName;
		currentScenario.generalSettings.GetDate();
		dateText.text = currentScenario.generalSettings.GetDate().ToString("dd:MM:yy, mm:ss");

		button = GetComponent<Button>();
		RemoveListenersButton();
		AddListenerButton();
	}


	private void RemoveListenersButton()
	{
		deselect -= DeSelect;
		button.onClick.RemoveAllListeners();
		currentScenario.onUpdate -= UpdateUI;
	}

	#region listeners, deselect UI
	private void AddListenerButton()
	{
		deselect += DeSelect;
		button.onClick.AddListener(() =>
		{
			onClick?.Invoke(currentScenario.generalSettings.scenarioID);
		});
		currentScenario.onUpdate += UpdateUI;
	}

	public System.Action<int> onClick;
	/// <summary>
	/// Static, so it is shared by all rows; each live row subscribes its DeSelect.
	/// </summary>
	public static System.Action deselect;

	private void DeSelect()
	{
		isSelect = false;
		if (backgroundColor)
		{
			backgroundColor.color = defaultColor;
		}
	}

	public void Select()
	{
		// Clears every row's highlight first, this row included, then sets its own.
		deselect?.Invoke();
		isSelect = true;
		backgroundColor.color = selectBackground;
	}

	#endregion

	void OnDestroy()
	{
		// Unsubscribes from the static event and from the scenario, so a destroyed row isn't
		// called again.
		RemoveListenersButton();
	}

}
