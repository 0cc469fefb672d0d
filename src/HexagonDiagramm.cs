/*
 * Sets the fill amount of one diagram image, either at once or animated with DOTween over 0.5
 * seconds, and sets its color.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HexagonDiagramm : MonoBehaviour
{
    [SerializeField] Image diagramm;

    public void FillDiagramm(float value, bool fastFill = false)
    {
        if (fastFill)
        {
            diagramm.fillAmount = value;
        }
        else
        {
            diagramm.DOFillAmount(value, 0.5f);
        }
    }

    public void FastFill(float value)
    {
        diagramm.fillAmount = value;
    }

    public void SetColor(Color color)
    {
        diagramm.color = color;
    }
}
