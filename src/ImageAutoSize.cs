/*
 * On Start, fits this object's Image inside its parent while keeping the sprite's aspect ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageAutoSize : MonoBehaviour
{
    void Start()
    {
        GetComponent<Image>().SizeToParent();
    }

}
