/*
 * Logs event packets as rows under a container, optionally filtered by a player id typed into an
 * input field. The static DeveloperLog overloads check the filter and hand the packet to
 * CreateText. CreateText adds a StatLogDeveloper row and trims the oldest rows beyond maxLogCount,
 * and StopStatRead toggles logging.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatisticReader : MonoBehaviour
{
    public static StatisticReader instance;

    [SerializeField] InputField inputField;
    [SerializeField] StatLogDeveloper TextPrefab;
    [SerializeField] Transform container;

    [SerializeField] private int maxLogCount = 40;

    int currentID;

    bool isStop;

    private void Awake()
    {
        if (instance != this)
            Destroy(instance);

        instance = this;
    }
 
    // Start is called before the first frame update
    void Start()
    {
        // Each edit of the filter clears the rows. Text that is not a number sets the filter to 0,
        // which logs every player.
        inputField.onValueChanged.AddListener(delegate (string msg) 
        {
            if (container.childCount != 0)
            {
                for (int i = 0; i < container.childCount; i++)
                {
                    Destroy(container.GetChild(i).gameObject);
                }
            }
            try
            {
                currentID = System.Convert.ToInt32(msg);
            }
            catch
            {
                currentID = 0;
            }

        });

        // The row limit is container height over row height, so 400 / 20 gives 20, replacing the
        // Inspector value.
        maxLogCount = (int)(container.GetComponent<RectTransform>().rect.height / TextPrefab.GetComponent<RectTransform>().rect.height);
    }



    public void StopStatRead()
    {
        isStop = !isStop;
    }

    public static void DeveloperLog(EventPacket packet, Player player)
    {
        if (instance == null)
            return;

        // The filter is cast to byte before comparing, so a typed 257 matches player id 1.
        if (instance.currentID != 0 && player.profile.id != (byte)instance.currentID)
            return;

        instance.CreateText(packet, player);
    }

    public static void DeveloperLog(EventPacket packet)
    {
        if (instance == null)
            return;

        if (instance.currentID != 0 && packet.playerID != (byte)instance.currentID)
            return;

        instance.CreateText(packet);
    }

    void CreateText(EventPacket pack, Player player)
    {
        if (isStop)
            return;

        StatLogDeveloper logText = Instantiate(TextPrefab, container);

        logText.Fill(pack, player);

        if (container.childCount > maxLogCount)
        {
            // Destroy is deferred to the end of the frame, so childCount stays fixed during this
            // loop and it removes the oldest surplus rows. For example, 42 rows with a limit of 40
            // removes the first two.
            for (int i = 0; i < container.childCount - maxLogCount; i++)
            {
                Destroy(container.GetChild(i).gameObject);
            }
        }

    }
    void CreateText(EventPacket pack)
    {
        if (isStop)
            return;

        StatLogDeveloper logText = Instantiate(TextPrefab, container);

        logText.Fill(pack);

        if (container.childCount > maxLogCount)
        {
            for (int i = 0; i < container.childCount - maxLogCount; i++)
            {
                Destroy(container.GetChild(i).gameObject);
            }
        }

    }

    private void Update()
    {
        if (container.childCount > maxLogCount)
        {
            Destroy(container.GetChild(0).gameObject);
        }
    }
}
