/*
 * Update counts frames, and a coroutine started in OnEnable writes that count to the label once
 * per second and then resets it. The shown number is therefore the frames counted in the last
 * second.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FPScounter : MonoBehaviour
{
    [SerializeField] private Text fpsText;
    public static float fps;
    private void Start()
    {
    }

    private void OnEnable()
    {
        StartCoroutine(countFPS());
    }

    IEnumerator countFPS()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            fpsText.text = "fps: " + ((int)fps).ToString();
            fps = 0;
        }
    }

    void Update()
    {
        fps++;
    }
}
