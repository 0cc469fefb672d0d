/*
 * Logs a fixed marker line each time the wired scroll event fires, and ignores the event data.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollDragEvent : MonoBehaviour
{
    public void OnScrollEvent(BaseEventData baseEventData)
    {
        Debug.Log("++++++++++++++++++++++++++++++++++++++++++++++++");
    }
}
