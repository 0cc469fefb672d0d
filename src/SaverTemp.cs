/*
 * Backs up the SaveConfigs and customize folders from the application data folder into a fixed
 * folder under the system temp path, and restores them later. Save and load each run on a new
 * background thread. The data path is read on the calling thread first and kept in a static field
 * for the worker to use. HaveTempFiles only checks whether the temp folder exists. Restoring
 * copies back only the files missing at the destination, then deletes the temp folder.
 */
using System;
using System.IO;
using System.Threading;
using Saver;
using UnityEngine;

public class SaverTemp
{
    public const string SAVE_FOLDER = "DRADELOR_Application"; //Save in C/Temp/
    static string ApplicationPath;

    public static void SaveTempFiles()
    {
        // Unity's Application.dataPath is read here, on the calling thread, and the worker thread
        // only uses this cached value.
        ApplicationPath = Application.dataPath;
        
        Thread thread = new Thread(() => { Thread_SaveTempFiles(); });
        thread.Start();
    }

    static void Thread_SaveTempFiles()
    {
        string tempPath = Path.Combine(Path.GetTempPath(), SAVE_FOLDER);
        if (Directory.Exists(tempPath))
        {
            // Each save replaces any earlier backup entirely, because CopyDirectory would
            // otherwise keep old files that already exist.
            Directory.Delete(tempPath, true);
        }
        Directory.CreateDirectory(tempPath);
        
        
        CopyDirectory(Path.Combine(ApplicationPath, "SaveConfigs"), Path.Combine(tempPath, "SaveConfigs"), true);
        CopyDirectory(Path.Combine(ApplicationPath, "customize"), Path.Combine(tempPath, "customize"), true);
    }
    
    public static void LoadTempFiles(Action callback)
    {
        ApplicationPath = Application.dataPath;
        
        Thread thread = new Thread(() => { Thread_loadTempFiles(callback); });
        thread.Start();
    }

    static void Thread_loadTempFiles(Action callback)
    {
        string tempPath = Path.Combine(Path.GetTempPath(), SAVE_FOLDER);
        if (!Directory.Exists(tempPath))
        {
            // With no backup there is nothing to restore, but the callback still runs. In both
            // paths it runs on the worker thread.
            callback?.Invoke();
            return;
        }
        
        CopyDirectory(Path.Combine(tempPath, "SaveConfigs"), Path.Combine(ApplicationPath, "SaveConfigs"), true);
        CopyDirectory(Path.Combine(tempPath, "customize"), Path.Combine(ApplicationPath, "customize"), true);

        Directory.Delete(tempPath, true);
        callback?.Invoke();
    }
    
    public static bool HaveTempFiles()
    {
        string tempPath = Path.Combine(Path.GetTempPath(), SAVE_FOLDER);
        return Directory.Exists(tempPath);
    }
    
    static void CopyDirectory(string sourceDir, string destinationDir, bool recursive)
    {
        // Get information about the source directory
        var dir = new DirectoryInfo(sourceDir);

        // Check if the source directory exists
        if (!dir.Exists)
        {
            Debug.LogError("Source directory not found: " + dir.FullName);
            return;
        }
        
        // Cache directories before we start copying
        DirectoryInfo[] dirs = dir.GetDirectories();
        
        // Create the destination directory
        Directory.CreateDirectory(destinationDir);

        // Get the files in the source directory and copy to the destination directory
        foreach (FileInfo file in dir.GetFiles())
        {
            string targetFilePath = Path.Combine(destinationDir, file.Name);
            
            // Existing files are never overwritten, so on restore any file already in the
            // application folder keeps its current content.
            if (!File.Exists(targetFilePath))
            {
                file.CopyTo(targetFilePath);   
            }
        }
        
        // If recursive and copying subdirectories, recursively call this method
        if (recursive)
        {
            foreach (DirectoryInfo subDir in dirs)
            {
                string newDestinationDir = Path.Combine(destinationDir, subDir.Name);
                CopyDirectory(subDir.FullName, newDestinationDir, true); 
            }
        }
    }
}
