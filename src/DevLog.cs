/*
 * Shows a developer panel, toggled with the backquote key, that displays four counters once per
 * second and then zeroes them. Each figure is therefore the count gathered during the last second.
 * Other code raises the counters, and the two static ones can be raised without a reference to the
 * instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DevLog : MonoBehaviour
{
    public static DevLog instance;

    [SerializeField] GameObject Container;
    bool isEnabled;

    [HideInInspector]
    public int eventsCounter;//Реквесты
    [SerializeField] Text EventsCounterText;

    [HideInInspector]
    public int automizeConfigCounter;//Автоматизация
    [SerializeField] Text AutomizeConfigCounterText;

    [HideInInspector]
    public static int requestCounter;
    [SerializeField] Text requestCounterText;
    [HideInInspector]
    public static int answerCounter;
    [SerializeField] Text answerCounterText;

    /// <summary>
    /// Keeps only the newest component as instance, and starts with the panel hidden to match
    /// isEnabled being false.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
            Destroy(instance);
        instance = this;
        Container.SetActive(false);
    }

    void Start()
    {
        StartCoroutine(SecondsCoroutine());
    }

    /// <summary>
    /// Runs for the component's lifetime, and each tick shows the counters and then resets them.
    /// </summary>
    private IEnumerator SecondsCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            UpdateWindow();
        }
    }
    
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.BackQuote))
        {
            if (isEnabled)
            {
                Container.SetActive(false);
            }
            else
            {
                Container.SetActive(true);
            }

            isEnabled = !isEnabled;
        }
    }

    void UpdateWindow()
    {
        EventsCounterText.text = eventsCounter.ToString();
        AutomizeConfigCounterText.text = automizeConfigCounter.ToString();

        requestCounterText.text = requestCounter.ToString();
        answerCounterText.text = answerCounter.ToString();

        // Resetting right after display makes the numbers per-second rates: 7 requests during the
        // last second shows as 7.
        ResetValues();
    }

    void ResetValues()
    {
        eventsCounter = 0;

        automizeConfigCounter = 0;

        requestCounter = 0;
        answerCounter = 0;
    }

}
