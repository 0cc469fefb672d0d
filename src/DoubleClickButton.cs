/*
 * Invokes doubleTapEvent when its Button is clicked twice within interval seconds (0.4 by
 * default), comparing against the Time.time of the previous click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Button))]
public class DoubleClickButton : MonoBehaviour
{
    [Header("Click Intervar")]
    [SerializeField]
    private float interval = 0.4f;
    [Space(10)]
    [SerializeField]
    private UnityEvent doubleTapEvent;
    private float lastClick;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
	{
        // Every click updates lastClick, so three clicks 0.2 s apart fire the event twice. Since
        // lastClick starts at 0, a first click within the first 0.4 s of game time also fires it.
        if (lastClick + interval > Time.time)
        {
            doubleTapEvent?.Invoke();
        }
        lastClick = Time.time;
    }

}
