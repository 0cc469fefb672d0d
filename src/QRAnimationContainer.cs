/*
 * Animates the qrCode transform with DOTween. The side animations reset it to the centre at full
 * scale, then slide it to a lower side while shrinking it. The centre animations snap it to a
 * side, then bring it back to the centre while growing it to full scale. Each public method
 * returns the tween duration so a caller can wait before starting the next step.
 */
using DG.Tweening;
using UnityEngine;

public class QRAnimationContainer : MonoBehaviour
{
    [SerializeField] private Transform qrCode;
    [SerializeField] private Transform idText;
    [SerializeField] private Transform id;
    [SerializeField] private float speed;

    [SerializeField] private float _right;
    [SerializeField] private float _left;
    [SerializeField] private float _down;

    /// <summary>
    /// _center is used as both the x and the y of the resting position.
    /// </summary>
    [SerializeField] private float _center;

    [SerializeField] private float _minScale;
    [SerializeField] private float _maxScale;

    public static Ease testEase;

    //////////////////////////////////////////////////
    ///ANIMATIONS
    /// 1.Right
    public float Right_Animation()
    {
        // Resetting first makes the outgoing slide start from the centre at full scale wherever an
        // earlier tween left the code.
        MakeDefault();

        qrCode.transform.DOLocalMove(new Vector3(_right, _down), speed).SetEase(Ease.OutBack);
        qrCode.transform.DOScale(new Vector2(_minScale, _minScale), speed).SetEase(Ease.OutBack);

        return speed;
    }

    public float Left_Center_Animation()
    {
        // Right_Animation exits to the right and this starts at the left, so the next code enters
        // from the opposite side.
        qrCode.transform.localPosition = new Vector2(_left, _down);

        qrCode.transform.DOLocalMove(new Vector2(_center, _center), speed).SetEase(Ease.InBack);
        qrCode.transform.DOScale(new Vector2(_maxScale, _maxScale), speed).SetEase(Ease.InBack);
        return speed;
    }

    //2.LEFT
    public float Left_Animation()
    {
        MakeDefault();

        qrCode.transform.DOLocalMove(new Vector2(_left, _down), speed).SetEase(Ease.OutBack);
        qrCode.transform.DOScale(new Vector2(_minScale, _minScale), speed).SetEase(Ease.OutBack);

        return speed;
    }

    //3.CENTER
    public float Right_Center_Animation()
    {
        qrCode.transform.localPosition = new Vector2(_right, _down);

        qrCode.transform.DOLocalMove(new Vector2(_center, _center), speed).SetEase(Ease.InBack);
        qrCode.transform.DOScale(new Vector2(_maxScale, _maxScale), speed).SetEase(Ease.InBack);

        return speed;
    }

    private void MakeDefault()
    {
        qrCode.transform.localPosition = new Vector3(_center, _center);
        qrCode.transform.localScale = new Vector2(_maxScale, _maxScale); ;
    }

}
