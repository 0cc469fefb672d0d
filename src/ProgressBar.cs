/*
 * Holds a fill fraction that AddValue, SetValue and DelValue change. Each change goes through
 * Init, which clamps the value to 0..1 and writes it to the image's fillAmount. Example: at 0.8,
 * AddValue(0.5) stores 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    [SerializeField] Image progressBar;
    private float Value = 0f;
    public Image image { get => progressBar; }

    private void Awake()
    {
        Init();
    }

    public void AddValue(float data)
    {
        Value += data;
        Init();
    }

    public void SetValue(float data)
    {
        Value = data;
        Init();
    }

    public void DelValue(float data)
    {
        Value -= data;
        Init();
    }

    void Init()
    {
        if (Value > 1)
            Value = 1f;

        else if (Value < 0) { Value = 0f; }

        progressBar.fillAmount = Value;
    }
}
