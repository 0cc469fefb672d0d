/*
 * Shows pop-up notifications in a shared on-screen list and builds their localized message text.
 * Callers reach the scene's single manager through the static CreateNotification, which drops
 * repeats of the same text and creates a NotificationsUI from the prefab. Each item gets an id and
 * a close callback, and that callback is the only way entries leave the list. Once five or more
 * are open, the oldest are closed one by one. A button shows or hides the whole container.
 */
using DG.Tweening;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using Unity.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NotificationManager : MonoBehaviour
{
    public class NotificationTranslation
    {
        /// <summary>
        /// Turns the number into a string and uses the string overload, so both overloads give the
        /// same text.
        /// </summary>
        public static string GetTranslation( int id, int value )
        {
            return GetTranslation( id, value.ToString() );
        }

        /// <summary>
        /// Picks the message by id and LocalizationManager.CurrentLanguage; value is added only to
        /// the messages that name players, bands, points or a preset.
        /// </summary>
        public static string GetTranslation( int id, string value = "" )
        {
            // The comparisons below are exact, so any language other than these two falls out of
            // its case to the empty-string return.
            string currLang = LocalizationManager.CurrentLanguage;
            switch (id)
            {
                case 1:
                    if (currLang == "Russian")
                        return "У игроков " + value + " не сброшена статистика";
                    if (currLang == "English")
                        return "1";
                    break;

                case 2:
                    if (currLang == "Russian")
                        return "У игроков " + value + " не применился пресет для тагера, возможно версия не поддерживает пресеты";
                    if (currLang == "English")
                        return "2";
                    break;
                case 3:
                    if (currLang == "Russian")
                        return "Выбранной ревизии не существует, обратитесь в поддержку";
                    if (currLang == "English")
                        return "3";
                    break;
                case 4:
                    if (currLang == "Russian")
                        return "Версии для выбранной ревизии не найдены";
                    if (currLang == "English")
                        return "4";
                    break;
                case 5:
                    if (currLang == "Russian")
                        return "Частота у повязки " + value + " - не изменилась!";
                    if (currLang == "English")
                        return "5";
                    break;
                case 6:
                    if (currLang == "Russian")
                        return "У игроков " + value + " нет тагеров, чтобы применить пресет для комплекта";
                    if (currLang == "English")
                        return "6";
                    break;
                case 7:
                    if (currLang == "Russian")
                        return "Тагер у игрока " + value + " не знает команды, возможно не подходящая прошивка";
                    if (currLang == "English")
                        return "7";
                    break;
                case 8:
                    if (currLang == "Russian")
                        return "Ваша база не умеет изменять частоту";
                    if (currLang == "English")
                        return "8";
                    break;
                case 9:
                    if (currLang == "Russian")
                        return "У игроков " + value + " нет таггеров, чтобы применить пресет";
                    if (currLang == "English")
                        return "9";
                    break;
                case 10:
                    if (currLang == "Russian")
                        return "Пресет с номером оружия " + value + " был удалён или изменён";
                    if (currLang == "English")
                        return "10";
                    break;
                case 11:
                    if (currLang == "Russian")
                        return "У повязки или тагера неизвестная ревизия или версия";
                    if (currLang == "English")
                        return "11";
                    break;
                case 12:
                    if (currLang == "Russian")
                        return "Конфигурация не была применена на повязку " + value;
                    if (currLang == "English")
                        return "12";
                    break;
                case 13:
                    if (currLang == "Russian")
                        return "Неизвестная ревизия или версия прошивки у повязки " + value;
                    if (currLang == "English")
                        return "13";
                    break;
                case 14:
                    if (currLang == "Russian")
                        return "Отсутствует подключение к интернету";
                    if (currLang == "English")
                        return "14";
                    break;
                case 15:
                    if (currLang == "Russian")
                        return "Проблемы с серверами Vexora Systems";
                    if (currLang == "English")
                        return "15";
                    break;
                case 16:
                    if (currLang == "Russian")
                        return "Заполните все поля";
                    if (currLang == "English")
                        return "16";
                    break;
                case 17:
                    if (currLang == "Russian")
                        return "Введены неверные данные";
                    if (currLang == "English")
                        return "17";
                    break;
                case 18:
                    if (currLang == "Russian")
                        return "Пришёл не верный ответ от сервера - обратитесь в техподдержку";
                    if (currLang == "English")
                        return "18";
                    break;
                case 19:
                    if (currLang == "Russian")
                        return "Доступна новая версия программного обеспечения";
                    if (currLang == "English")
                        return "New version of software available";
                    break;
                case 20:
                    if (currLang == "Russian")
                        return "Отключилась радиобаза";
                    if (currLang == "English")
                        return "20";
                    break;
                case 21:
                    if (currLang == "Russian")
                        return "Частота у контрольной точки " + value + " - не изменилась!";
                    if (currLang == "English")
                        return "21";
                    break;
                // An unknown id, for example 0 or 22, logs a message and returns an empty string
                // rather than throwing.
                default:
                    Debug.Log("Undefined Notification!");
                    break;
            }
            return "";
        }
    }

    /// <summary>
    /// This is set in Awake; CreateNotification dereferences it, so it must be called only after a
    /// manager has woken in the scene.
    /// </summary>
    public static NotificationManager instance;

    [SerializeField] NotificationsUI notificationPrefab;
    [SerializeField] Transform container;
    [SerializeField] CanvasGroup containerCanvas;
    [SerializeField] Button hideNotification;
    [SerializeField] Color showColor;
    [SerializeField] Color hideColor;

    /// <summary>
    /// These are the open items, oldest first; DelayedClose relies on index 0 being the oldest.
    /// </summary>
    List<NotificationsUI> notifications = new List<NotificationsUI>();

    private bool m_hide = false;
    /// <summary>
    /// The setter both stores the flag and updates the visuals, so assigning the same value again
    /// still refreshes the button colour and container.
    /// </summary>
    public bool Hide
    {
        get => m_hide;
        set
        {
            m_hide = value;
            if (m_hide)
                hideNotification.image.color = hideColor;
            else
                hideNotification.image.color = showColor;

            // The container is passed the opposite of the hide flag, so true here means shown.
            containerCanvas.AlphaAndRaycastAndInteractiveToggle(!m_hide);
        }
    }

    /// <summary>
    /// Label, Value and Type are only read by TestCreate, as inputs set in the Inspector.
    /// </summary>
    public string Label;
    public string Value;
    public NotificationsUI.NotificationType Type;

    void Awake()
    {
        // A newer manager replaces an older one, so the last to wake is the one CreateNotification
        // uses.
        if (instance != null)
            Destroy(instance);
        instance = this;
    }

    void Start()
    {
        // Going through the property, not the field, applies the starting colour and container
        // state that the field's default alone would not.
        Hide = false;
        hideNotification.onClick.AddListener(() => { Hide = !Hide; });
    }

    public static void CreateNotification(NotificationsUI.NotificationType type, string laber, string value)
    {
        instance._CreateNotification(type, laber, value);
    }
    
    /// <summary>
    /// Duplicates are found by value, not label. Two calls with different labels but the same value
    /// therefore produce only one item.
    /// </summary>
    private void _CreateNotification(NotificationsUI.NotificationType type, string label, string value)
    {
        if (HaveNotification(value))
            return;

        // Ids restart when the list is empty. For example, items get 0, 1 and 2; after all three
        // close, the next one gets 0 again.
        if (notifications.Count == 0)
            idCounter = 0;

        NotificationsUI obj = Instantiate(notificationPrefab, container);
        // CloseNotification is handed over as the close callback, which is how a closed item takes
        // itself out of the list by its id.
        obj.Init(label, value, type, idCounter++, CloseNotification);
        notifications.Add(obj);

        // With four open, a fifth add makes the count 5 and starts the trimming coroutine.
        if (notifications.Count >= 5)
            StartCoroutine(DelayedClose());
    }

    /// <summary>
    /// Each pass closes the current oldest item, then waits half a second. The count only drops
    /// when CloseNotification removes an entry, so the loop keeps calling FastClose on index 0
    /// until that happens.
    /// </summary>
    IEnumerator DelayedClose()
    {
        while (notifications.Count >= 5)
        {
            notifications[0].FastClose();
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// This is a linear scan using exact string equality against each item's currentText.
    /// </summary>
    bool HaveNotification(string text)
    {
        for (int i = 0; i < notifications.Count; i++)
        {
            if (notifications[i].currentText == text)
                return true;
        }

        return false;
    }

    /// <summary>
    /// This holds the next id to hand out; _CreateNotification post-increments it and resets it to
    /// 0 when the list is empty.
    /// </summary>
    int idCounter = 0;

    /// <summary>
    /// Only the first entry with a matching id is removed; an id that isn't in the list leaves it
    /// unchanged.
    /// </summary>
    void CloseNotification(int id)
    {
        for (int i = 0; i < notifications.Count;i++)
        {
            if(notifications[i].currentID == id)
            {
                notifications.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// This can be run from the component's context menu in the editor, and it goes through the
    /// same duplicate and limit checks as CreateNotification.
    /// </summary>
    [ContextMenu("Create Notification")]
    public void TestCreate()
    {
        _CreateNotification(Type, Label, Value);
    }
}
