using UnityEngine;

namespace Log_Error
{
    /// <summary>
    /// Menu of the error logs kept on the web server. Its button in the main menu stays hidden, and
    /// nothing opens the menu.
    /// </summary>
    public class LogErrorMenu : MonoBehaviour
    {
    }
}
