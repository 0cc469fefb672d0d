/*
 * Extends ImagePicker with pick and delete buttons and a label that shows the chosen file. Value
 * exposes the inherited m_texture directly. StringValue reads or writes the label text and gives
 * an empty string when no label is assigned. Picking passes the configured extensions to
 * LoadImage; deleting clears the texture and label and then raises onImageChanged.
 */
using System.IO;
using Parameters;
using UnityEngine;
using UnityEngine.UI;

public class ImagePickerParameter : ImagePicker
{
    [SerializeField] private Button buttonPick;
    [SerializeField] private Button deleteImage;

    [SerializeField] private Text imageName;

    public string[] extensions;

    public Texture2D Value
    {
        get => m_texture;

        set => m_texture = value;
    }

    public string StringValue
    {
        get => imageName ? imageName.text : "";
        set
        {
            if (imageName)
            {
                imageName.text = value;
            }
        }
    }

    private void Start()
    {
        buttonPick.onClick.AddListener(OnPeek);
        if (deleteImage)
        {
            deleteImage.onClick.AddListener(DeleteImage);
        }
    }

    void OnPeek()
    {
        // The callback receives the selected path, and FileInfo turns it into the full path shown
        // in the label.
        LoadImage(fileDir =>
        {
            FileInfo f = new FileInfo(fileDir);
            if (f != null)
            {
                if (imageName)
                {
                    imageName.text = f.FullName;
                }
            }
        }, extensions);
    }

    private void DeleteImage()
    {
        Value = null;
        if (imageName)
        {
            imageName.text = " ";
        }
        onImageChanged?.Invoke();
    }


    private void OnDestroy()
    {
        buttonPick.onClick.RemoveListener(OnPeek);
    }
}
