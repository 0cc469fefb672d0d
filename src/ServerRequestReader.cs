/*
 * Shows incoming request strings as text lines in a container and drops the oldest line once the
 * count passes maxLogs. StopStatRead toggles whether new lines are added.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerRequestReader : MonoBehaviour
{
    public static ServerRequestReader instance;

    [SerializeField] private RectTransform container;
    [SerializeField] private Text textPrefab;
    [SerializeField] private int maxLogs = 5;

    bool isStop;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Fits as many lines as the container's height holds, so 300 / 30 gives 10, replacing the
        // Inspector value.
        maxLogs = (int)(container.GetComponent<RectTransform>().rect.height/textPrefab.GetComponent<RectTransform>().rect.height);
    }

    public void StopStatRead()
    {
        isStop = !isStop;
    }

    private void Update()
    {
        // Removes at most one line per frame.
        if (container.childCount > maxLogs)
        {
            Destroy(container.GetChild(0).gameObject);
        }
    }

    public static void RequestLog(string req)
    {
        if (instance == null||instance.isStop)
            return;
        instance.CreateText(req);
    }

    void CreateText(string text)
    {
        if (isStop)
            return;
        Text txt = Instantiate(textPrefab, container);
        txt.text = text;
    }

}
