/*
 * Two overloads, one for RawImage and one for Image, resize the RectTransform to the largest size
 * that fits inside the parent rect with the texture's aspect ratio kept. Both return the current
 * sizeDelta unchanged when there is no texture or no parent RectTransform. Otherwise they shrink
 * the bounds by a padding fraction, swap width and height for a quarter-turn rotation, try full
 * height first and fall back to full width.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ImageExtensions
{
    public static Vector2 SizeToParent(this RawImage image, float padding = 0f)
    {
        // GetComponentInParent starts at the parent itself, so this finds the nearest
        // RectTransform at or above the parent.
        RectTransform parent = image.transform.parent.GetComponentInParent<RectTransform>();
        RectTransform rectTransform = image.GetComponent<RectTransform>();

        if (image.texture == null)
        {
            return rectTransform.sizeDelta;
        }

        if (!parent)
        {
            return rectTransform.sizeDelta;
        }

        // padding is the fraction of the bounds to leave free, so 0.1 becomes a 0.9 scale.
        padding = 1 - padding;
        float w = 0;
        float h = 0;
        float ratio = (float)image.texture.width / image.texture.height;
        Rect bounds = new Rect(0, 0, parent.rect.width, parent.rect.height);

        // Rounded z angles of 90 and 270 both give 90 here, so only quarter turns swap the bounds.
        if (Mathf.RoundToInt(rectTransform.eulerAngles.z) % 180 == 90)
        {
            //Invert the bounds if the image is rotated
            bounds.size = new Vector2(bounds.height, bounds.width);
        }
        //Size by height first
        h = bounds.height * padding;
        w = h * ratio;
        // Example: a 400x300 parent with a 1920x1080 texture (ratio about 1.78) and no padding
        // gives height 300 and width about 533. That is wider than 400, so the width becomes 400
        // and the height 400 / 1.78, about 225.
        if (w > bounds.width * padding)
        {
            //If it doesn't fit, fallback to width;
            w = bounds.width * padding;
            h = w / ratio;
        }
        rectTransform.sizeDelta = new Vector2(w, h);

        return rectTransform.sizeDelta;
    }

    public static Vector2 SizeToParent(this Image image, float padding = 0f)
    {
        RectTransform parent = image.transform.parent.GetComponentInParent<RectTransform>();
        RectTransform rectTransform = image.GetComponent<RectTransform>();

        if (image.sprite.texture == null)
        {
            return rectTransform.sizeDelta;
        }

        if (!parent)
        {
            return rectTransform.sizeDelta;
        }

        padding = 1 - padding;
        float w = 0;
        float h = 0;
        // The ratio comes from the sprite's whole texture, not the sprite's own rect.
        float ratio = (float)image.sprite.texture.width / image.sprite.texture.height;
        Rect bounds = new Rect(0, 0, parent.rect.width, parent.rect.height);

        if (Mathf.RoundToInt(rectTransform.eulerAngles.z) % 180 == 90)
        {
            //Invert the bounds if the image is rotated
            bounds.size = new Vector2(bounds.height, bounds.width);
        }
        //Size by height first
        h = bounds.height * padding;
        w = h * ratio;
        if (w > bounds.width * padding)
        {
            //If it doesn't fit, fallback to width;
            w = bounds.width * padding;
            h = w / ratio;
        }
        rectTransform.sizeDelta = new Vector2(w, h);

        return rectTransform.sizeDelta;
    }
}
