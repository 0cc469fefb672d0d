/*
 * Shows a charge level as a row of cell objects plus a percentage label. Awake collects every
 * child of the container as a cell, so Value must not be set before Awake runs. Each set caps the
 * value at maxValue, then redraws by hiding all cells and re-enabling enough of them from the
 * first child onward.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BattaryBar : MonoBehaviour
{
    [SerializeField] private Transform container;
    private GameObject[] objects;
    [SerializeField] private float maxValue;
    [SerializeField] private float multiplier = 10f;
    [SerializeField] Text percentText;

    void Awake()
    {
        objects = new GameObject[container.transform.childCount];

        for (int i = 0; i < container.transform.childCount; i++)
        {
            objects[i] = container.transform.GetChild(i).gameObject;
        }
    }

    private float m_value;

    public float Value
    {
        get => m_value;
        set
        {
            if (value <= maxValue)
                m_value = value;
            else
                m_value = maxValue;
            UpdateValue();
        }
    }

    void UpdateValue()
    {
        float div = maxValue / objects.Length;
        // Each cell covers maxValue divided by the cell count, and the count is rounded up. With
        // maxValue 100 and 5 cells, each cell covers 20, so a value of 41 lights 3 cells and a
        // value of 0 lights none.
        double targetCell = Math.Ceiling(m_value / div);
        percentText.text = (Value * 100f / maxValue).ToString();
        HideAll();

        for (int i = 0; i < targetCell; i++)
        {
            objects[i].SetActive(true);
        }
    }

    void HideAll()
    {
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(false);
        }
    }

    public void Show(bool value)
    {
    }
}
