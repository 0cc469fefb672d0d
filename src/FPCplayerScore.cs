/*
 * A label for one statistic value: Awake shows a preset text, and each overload replaces it with
 * its argument formatted by ToString.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPCplayerScore : MonoBehaviour
{
    [SerializeField] private Image image;
    [SerializeField] private Text value;
    [SerializeField] private string textOnAwake;

    private void Awake()
    {
        value.text = textOnAwake;
    }

    public void SetValue(int value)
    {
        this.value.text = value.ToString();
    }

    public void SetValue(string value)
    {
        this.value.text = value;
    }

    public void SetValue(float value)
    {
        this.value.text = value.ToString();
    }

    public void SetValue(double value)
    {
        this.value.text = value.ToString();
    }
}
