/*
 * Runs a firmware update progress overlay as a scene-wide singleton. Show resets the overlay:
 * progress bar at zero, white loading text, OK button hidden, battery animation started. SetError
 * and SetComplete recolour and rewrite the text, then reveal the OK button. Pressing OK calls
 * Hide, which stops the animation and deactivates the container.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingUpdatesManager : MonoBehaviour
{
    public static LoadingUpdatesManager instance;
    public ProgressBar loadingPanel;

    [SerializeField] private Button okButton;

    [SerializeField] private GameObject container;

    [SerializeField] private Text loadText;

    [Header("Animations")]

    [SerializeField] private ComboBatary comboBatary;


    private void Awake()
    {
        // A newer instance replaces the static reference. Destroy receives the older component
        // itself, not its GameObject.
        if (instance != null)
        {
            Destroy(instance);
        }

        instance = this;
        okButton.onClick.AddListener(Hide);
    }

    private void Start()
    {
        Hide();
        loadingPanel.SetValue(0);
    }

    public void Show()
    {
        okButton.gameObject.SetActive(false);
        loadText.color = Color.white;
        loadText.text = "Загрузка обновления";
        loadingPanel.SetValue(0); 
        container.SetActive(true);
        comboBatary.StartAnimations();
    }

    public void Hide()
    {
        comboBatary.StopAnimations();
        container.SetActive(false);
    }

    public void ShowOkButton()
    {
        okButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Only four known error strings get a message. Any other string turns the existing text red
    /// without changing it, and the OK button still appears.
    /// </summary>
    public void SetError(string error)
    {
        loadText.color = Color.red;
        if(error == "usb is dead")
        {
            loadText.text = "USB Устройство отключилось!";
        }
        else if(error == "rb is dead")
        {
            loadText.text = "Радиобаза не отвечает!";
        }
        else if(error == "bad revision")
        {
            loadText.text = "Ревизия платы не подходит к данной повязке";
        }
        else if(error == "already last firmvare")
        {
            loadText.text = "Данное обновление уже установленно на эту повязку";
        }

        ShowOkButton();
    }

    public void SetComplete()
    {
        loadText.color = Color.green;
        loadText.text = "Обновление успешно установлено на повязку";

        ShowOkButton();
    }
}
