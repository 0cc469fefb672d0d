using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BattaryLoadManager : MonoBehaviour
{
    [SerializeField]
    private Image loadBar;

    [SerializeField]
    private Color32 defaultColor;
    [SerializeField]
    private Color32 CompletedColor;
    [SerializeField]
    private Color32 ErrorColor;

    
    /// <summary>
    /// Fill battary
    /// </summary>
    /// <param name="value">0..1</param>
    public void Fill(float value)
    {
        loadBar.fillAmount = value;
    }

    /// <summary>
    /// Start fill battary
    /// </summary>
    public void StartFill()
    {
        loadBar.fillAmount = 0;
        loadBar.color = defaultColor;
    }

    /// <summary>
    /// Set error to battary fill
    /// </summary>
    public void SetError()
    {
        loadBar.color = ErrorColor;
    }

    /// <summary>
    /// Set completed to battary fill
    /// </summary>
    public void SetComplete()
    {
        loadBar.color = CompletedColor;
    }


    //--------------------BUITY CHANGES


    public void BuityRefill()
    {
        // This fills the bar to full over 0.3 s and then empties it over 0.3 s. Its color is not
        // changed.
        loadBar.DOFillAmount(1, 0.3f).OnComplete(() => {
            loadBar.DOFillAmount(0, 0.3f);
        });
    }
}
