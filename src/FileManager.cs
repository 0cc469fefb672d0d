/*
 * Opens file-picker dialogs and hands the chosen file's bytes back through callbacks. Each dialog
 * runs as a coroutine on the singleton instance, so instance methods need an active component to
 * start them. Results arrive asynchronously: callers get data only in the callback, never as a
 * return value.
 */
using SimpleFileBrowser;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using Random = UnityEngine.Random;

public class FileManager : MonoBehaviour
{
    #region Singleton
    public static FileManager instance;

    private void Awake()
    {
        // Destroying the component removes only the older script, not its GameObject, before this
        // one takes over as the singleton.
        if (instance != null)
        {
            Destroy(instance);
        }
        instance = this;
    }
    #endregion

    public static FileBrowser fileBrowser;
    static string path;

    static void OpenExplorer(string fileType)
    {
    }

    /// <summary>
    /// Only the first picked path reaches the callback, even when multipleSelection allows more.
    /// Nothing is invoked on cancel.
    /// </summary>
    static IEnumerator OpenExplorer_(List<string> filters, bool multipleSelection = false, Action<string> callback = null)
    {
        FileBrowser.Filter filter = new FileBrowser.Filter("Files", filters.ToArray());
        // The false turns off SimpleFileBrowser's extra "all files" filter, so only the listed
        // extensions are offered.
        FileBrowser.SetFilters(false, filter);

        yield return FileBrowser.WaitForLoadDialog(FileBrowser.PickMode.Files, multipleSelection);

        if (FileBrowser.Success)
        {
            callback?.Invoke(FileBrowser.Result[0]);
        }
    }

    public static void GetPng()
    {
    }

    //get project file
    public void GetBin_1(Action<byte[]> callback)
    {
        List<string> filters = new List<string>();
        filters.Add(".bin");

        // The callback lambda reads the whole file synchronously. A read exception is not caught
        // here and would surface inside the coroutine.
        StartCoroutine(OpenExplorer_(filters, false, (path) =>
        {
            byte[] binFile = File.ReadAllBytes(path);
            callback?.Invoke(binFile);
        }));
    }
    
    public static byte[] GetBin()
    {
        OpenExplorer("bin");

        if (path != null && path != "")
        {
            try
            {
                // The whole stream length is cast to int, so this path only handles files under 2
                // GB.
                BinaryReader reader = new BinaryReader(File.Open(path, FileMode.Open));
                byte[] byteOutput = new byte[reader.BaseStream.Length];
                reader.BaseStream.Position = 0;
                byteOutput = reader.ReadBytes((int)reader.BaseStream.Length);
                reader.Close();
                Debug.Log("Read file Complete");
                return byteOutput;
            }
            catch (System.Exception)
            {
                Debug.Log("Read file fail");
                return null;
            }
        }
        else
        {
            Debug.Log("Read file fail");
            return null;
        }
    }

    public void LoadSound(Action<AudioClip, byte[]> callback)
    {
        StartCoroutine(LoadAudioClip(callback));
    }

    /// <summary>
    /// The callback is invoked exactly once in every path: with the clip and raw bytes on success,
    /// or with (null, null) on cancel or when reading or converting throws. It is called without a
    /// null check, so callers must pass one.
    /// </summary>
    public IEnumerator LoadAudioClip(Action<AudioClip, byte[]> callback)
    {
        FileBrowser.SetFilters(false, new FileBrowser.Filter("Music", ".mp3"));
        yield return FileBrowser.WaitForLoadDialog(FileBrowser.PickMode.FilesAndFolders);

        if (FileBrowser.Success)
        {
            try
            {
                byte[] bytes = FileBrowserHelpers.ReadBytesFromFile(FileBrowser.Result[0]);

                AudioClip ac = null;
                ac = NAudioPlayer.FromMp3Data(bytes);

                // The raw bytes are passed along with the clip so callers can keep the original
                // file data as well as the playable clip.
                callback.Invoke(ac, bytes);
            }
            catch (Exception)
            {
                callback.Invoke(null, null);
            }
        }
        else
        {
            callback.Invoke(null, null);
        }
    }
}
