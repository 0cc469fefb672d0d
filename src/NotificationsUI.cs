/*
 * Shows one timed notification. Init sets the label term, the label colour and the body text, then
 * fades the panel in, and a coroutine waits before fading it out. Both the timed path through
 * Close and the close button's FastClose end the same way: they call onClose with the
 * notification's ID, clear the button listeners and destroy the object, so a caller can drop that
 * ID from its own records.
 */
using System.Collections;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class NotificationsUI : MonoBehaviour 
{
    public enum NotificationType
    {
        error,
        warning,
        message
    }

    [SerializeField] private Color32 errorColor;
    [SerializeField] private Color32 warningColor;
    [SerializeField] private Color32 messageColor;
    [SerializeField] private Text m_labelText;
    [SerializeField] private Text m_notificationText;
    [SerializeField] private Localize m_labelLocalize;
    [SerializeField] private Localize m_notificationLocalize;
    [SerializeField] private float timeToShow = 0.5f;
    [SerializeField] private float timeExist = 10;
    [SerializeField] private CanvasGroup canvasGroup;

    public string currentText;

    [SerializeField] private Button closeButton;
    public int currentID;

    private System.Action<int> onClose;

    private const string NOTIFICATION_LOCALIZE_FOLDER = "Notifications/";

    public void Init(string label, string value, NotificationType type, int id, System.Action<int> onClose)
    {
        // The ID is kept so that onClose can report which notification ended.
        currentID = id;
        this.onClose = onClose;
        // The panel starts fully transparent, so the fade in StartAnimation runs from 0 to 1 over
        // timeToShow seconds.
        canvasGroup.alpha = 0;
        // The label is localized through a term under the Notifications folder: a label of "Saved"
        // gives the term "Notifications/Saved". The body text is set below exactly as given.
        m_labelLocalize.Term = NOTIFICATION_LOCALIZE_FOLDER + label;

        if (type == NotificationType.error)
        {
            m_labelText.color = errorColor;
        }
        else if (type == NotificationType.warning)
        {
            m_labelText.color = warningColor;
        }
        else
        {
            m_labelText.color = messageColor;
        }

        m_notificationText.text = value;
        currentText = value;
        StartAnimation();
        closeButton.onClick.AddListener(FastClose);
    }

    public void StartAnimation()
    {
        canvasGroup.DOFade(1, timeToShow).OnComplete(() =>
        {
            StartExist();
        });
    }

    private void StartExist()
    {
        StartCoroutine(WaitForExist());
    }

    private IEnumerator WaitForExist()
    {
        // With the default values, a notification lives for 0.5 s of fade in, 10 s fully visible
        // and 0.5 s of fade out.
        yield return new WaitForSeconds(timeExist);
        Close();
    }

    public void Close()
    {
        canvasGroup.DOFade(0, timeToShow).OnComplete(() =>
        {
            onClose?.Invoke(currentID);
            closeButton.onClick.RemoveAllListeners();
            Destroy(gameObject);
        });
    }

    public void FastClose()
    {
        onClose?.Invoke(currentID);
        closeButton.onClick.RemoveAllListeners();
        Destroy(gameObject);
    }
    
}
