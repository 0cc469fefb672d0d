/*
 * When the RawImage on this object is clicked, opens the ImagePicker loader with no extension
 * filter and shows the inherited Texture once loading calls back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ImageWindowsPicker : ImagePicker, IPointerClickHandler
{
    private RawImage image;

    private void Awake()
    {
        image = GetComponent<RawImage>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        LoadImage(_ => { image.texture = Texture; }, null);
    }
}
