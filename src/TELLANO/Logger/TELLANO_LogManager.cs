using UnityEngine;

namespace TELLANO.Logger
{
    /// <summary>
    /// Feeds Unity's log messages into TELLANO_Logger and triggers its saves from the main thread.
    /// </summary>
    public class TELLANO_LogManager : MonoBehaviour
    {
        /// <summary>
        /// Set on whatever thread logs and read in Update, so the error save always happens on the
        /// main thread.
        /// </summary>
        private bool wasError = false;

        void Start()
        {
            // Sets the paths before subscribing, so no save can run before they exist.
            TELLANO_Logger.Init();


            Init();
        }

        private void Init()
        {
            AddListenerLogs();
        }

        /// <summary>
        /// Add options for record logs (by type)
        /// </summary>
        private void AddListenerLogs()
        {
            // The threaded event can fire off the main thread. The handler only writes the buffer
            // and sets a flag.
            Application.logMessageReceivedThreaded += OnLogMessageReceived;
        }

        void Update()
        {
            if (wasError)
            {
                wasError = false;
                TELLANO_Logger.FastSave();
                return;
            }

            TELLANO_Logger.CheckForSave();
        }

        /// <summary>
        /// Method for check logs from Unity and write it to File
        /// </summary>
        private void OnLogMessageReceived(string condition, string stackTrace, UnityEngine.LogType type)
        {
            // Warnings are never recorded.
            if (type == UnityEngine.LogType.Warning)
            {
                return;
            }

            string log = $"{type} ::: {condition}";

            TELLANO_Logger.Log(log);

            // Only Error forces an early save. Exception and Assert are kept but wait for the
            // threshold.
            if (type == UnityEngine.LogType.Error)
            {
                wasError = true;
            }
        }
    }
}
