/*
 * Drives a TimerUI for recording. StartVideo stops any running countdown and restores the fixed
 * start value, and PlayVideo starts a loop that subtracts one each second. Calling PlayVideo again
 * without StartVideo runs a second loop, so the value then drops by two each second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Video_TimerScript : MonoBehaviour
{
    public TimerUI timerUI;
    int currentTime = 1693;
    public void StartVideo()
    {
        StopAllCoroutines();
        currentTime = 1693;
        timerUI.Value = currentTime;
    }
    public void PlayVideo()
    {
        StartCoroutine(CountdownRoutine());
    }
    private IEnumerator CountdownRoutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            // Each step decrements timerUI.Value rather than currentTime, so currentTime keeps its
            // start value. Nothing here stops the count at zero.
            timerUI.Value = timerUI.Value - 1;
        }
    }
}
