using System;
using System.Collections;
using System.IO;
using SimpleFileBrowser;
using UnityEngine;

/// <summary>
/// Base of the image pickers: opens the file dialog and loads the picked image into a texture.
/// </summary>
public class ImagePicker : MonoBehaviour
{
    private static readonly string[] DEFAULT_EXTENSIONS = { ".png", ".jpg", ".jpeg" };

    protected Texture2D m_texture;

    /// <summary>
    /// Raised when a picked file has been loaded into Texture.
    /// </summary>
    public Action onImageChanged;

    public Texture2D Texture => m_texture;

    /// <summary>
    /// Opens the file dialog for the extensions (images when none are given). A picked image goes
    /// into the texture, onPicked gets the path, then onImageChanged is raised, so its listeners
    /// have the last word. A cancelled dialog or a file that is not an image changes nothing.
    /// </summary>
    protected void LoadImage(Action<string> onPicked, string[] extensions)
    {
        if (extensions == null || extensions.Length == 0)
        {
            extensions = DEFAULT_EXTENSIONS;
        }
        StartCoroutine(PickImage(onPicked, extensions));
    }

    private IEnumerator PickImage(Action<string> onPicked, string[] extensions)
    {
        FileBrowser.SetFilters(false, new FileBrowser.Filter("Images", extensions));

        yield return FileBrowser.WaitForLoadDialog(FileBrowser.PickMode.Files);

        if (!FileBrowser.Success)
        {
            yield break;
        }

        string path = FileBrowser.Result[0];
        Texture2D texture = new Texture2D(2, 2);
        if (!texture.LoadImage(File.ReadAllBytes(path)))
        {
            Debug.LogWarning("Not an image: " + path);
            yield break;
        }

        m_texture = texture;
        onPicked?.Invoke(path);
        onImageChanged?.Invoke();
    }
}
