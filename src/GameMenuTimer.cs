/*
 * Passes game time values to a TimerUI and does nothing when none is assigned.
 */
using UnityEngine;

public class GameMenuTimer : MonoBehaviour {
    [SerializeField] private TimerUI gametime;

    public void SetGameTime(int value) {
        if (gametime) {
            gametime.Value = value;
        }
    }

    public void SetBombTime(int value) {

    }
}
