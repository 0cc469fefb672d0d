// Stand-in for the SimpleFileBrowser file dialog asset: the host console answers the dialog in place of a window.
using System.Collections;
using System.IO;
using UnityEngine;

namespace SimpleFileBrowser
{
    public class FileBrowser
    {
        public enum PickMode
        {
            Files = 0,
            Folders = 1,
            FilesAndFolders = 2
        }

        public class Filter
        {
            public Filter(string name, params string[] extensions)
            {
            }
        }

        private static readonly object gate = new object();
        private static PickMode openMode;

        /// <summary>True from WaitForLoadDialog until the dialog is answered or cancelled.</summary>
        public static bool IsOpen { get; private set; }

        /// <summary>Whether the last dialog was answered with an existing path.</summary>
        public static bool Success { get; private set; }

        /// <summary>The picked path (full), or null when the last dialog did not succeed.</summary>
        public static string[] Result { get; private set; }

        /// <summary>The host console's answer is not checked against the filters, so they are not kept.</summary>
        public static void SetFilters(bool showAllFilesFilter, params Filter[] filters)
        {
        }

        /// <summary>Opens the dialog at once (logged as "File dialog open: TITLE") and yields until it is answered.</summary>
        public static IEnumerator WaitForLoadDialog(PickMode pickMode, bool allowMultiSelection = false, string initialPath = null, string initialFilename = null, string title = "Load", string loadButtonText = "Select")
        {
            lock (gate)
            {
                openMode = pickMode;
                Success = false;
                Result = null;
                IsOpen = true;
            }
            Debug.Log("File dialog open: " + title);
            return WaitWhileOpen();
        }

        private static IEnumerator WaitWhileOpen()
        {
            while (IsOpen)
            {
                yield return null;
            }
        }

        /// <summary>The host console's `file PATH`: picks the path; succeeds when it exists as the pick mode allows.</summary>
        public static bool Answer(string path)
        {
            lock (gate)
            {
                if (!IsOpen)
                {
                    Debug.Log("No file dialog is open");
                    return false;
                }
                string full = Path.GetFullPath(path);
                bool exists = (openMode != PickMode.Folders && File.Exists(full))
                    || (openMode != PickMode.Files && Directory.Exists(full));
                Success = exists;
                Result = exists ? new[] { full } : null;
                IsOpen = false;
                return exists;
            }
        }

        /// <summary>The host console's `file cancel`: closes the dialog without a pick.</summary>
        public static void Cancel()
        {
            lock (gate)
            {
                if (!IsOpen)
                {
                    return;
                }
                Success = false;
                Result = null;
                IsOpen = false;
            }
        }
    }

    public static class FileBrowserHelpers
    {
        /// <summary>The bytes of a picked file.</summary>
        public static byte[] ReadBytesFromFile(string sourcePath)
        {
            return File.ReadAllBytes(sourcePath);
        }
    }
}
