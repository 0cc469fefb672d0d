/*
 * Runs the assigned action when this component's object is destroyed, and does nothing when none
 * is assigned.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnDestroyCallback : MonoBehaviour
{
    public System.Action onDestroyCallback;


    private void OnDestroy()
    {
        onDestroyCallback?.Invoke();
    }
}
