/*
 * Copies the on-screen pixels under a RectTransform into a new texture. It captures the whole
 * screen, scales the rect size by the root canvas's scale to get the pixel width and height, and
 * reads that block starting from the rect's bottom-left world corner, which is used directly as a
 * pixel position.
 */
using UnityEngine;
using UnityEngine.UI;

public static class RectTransformExtensions
{
    public static Texture2D GetTextureOf(this RectTransform rect)
    {
        Texture2D texture = ScreenCapture.CaptureScreenshotAsTexture();
        Vector3 scale = rect.root.GetComponent<Canvas>().GetComponent<RectTransform>().localScale;
        Texture2D destImage = new Texture2D((int)(rect.rect.width * scale.x), (int)(rect.rect.height * scale.y));
        Vector3[] corners = new Vector3[4];
        rect.GetWorldCorners(corners);
        Vector3 bottomLeft = corners[0];
        // The copy is width x height pixels; with a canvas scale of 2, a 100x50 rect reads 200x100
        // pixels.
        destImage.SetPixels(texture.GetPixels((int)bottomLeft.x, (int)bottomLeft.y, (int)(rect.rect.width * scale.x), (int)(rect.rect.height * scale.y)));
        destImage.Apply();
        // The full-screen capture is destroyed after copying, and the caller owns the returned
        // texture.
        Object.Destroy(texture);
        return destImage;
    }
}
