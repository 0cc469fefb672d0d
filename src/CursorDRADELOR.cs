/*
 * Swaps the system cursor between two software-rendered textures and moves a cursor transform to
 * the mouse position every frame. Active reads the static instance field, so that field must be
 * assigned before the first call.
 */
using UnityEngine;

public class CursorDRADELOR : MonoBehaviour
{
    public static CursorDRADELOR instance;
    [SerializeField] private Texture2D cursorImageInteractive;
    [SerializeField] private Texture2D cursorImageNotInteractive;
    [SerializeField] private Transform cursor;

    void Start()
    {
        Cursor.visible = false;
    }

    public static void Active(bool value)
    {
        if (value)
        {
            // Vector2.zero puts the hotspot at the texture's top-left corner for both cursor
            // images.
            Cursor.SetCursor(instance.cursorImageInteractive, Vector2.zero, CursorMode.ForceSoftware);
        }
        else
        {
            Cursor.SetCursor(instance.cursorImageNotInteractive, Vector2.zero, CursorMode.ForceSoftware);
        }
    }

    void Update()
    {
        cursor.position = Input.mousePosition;
    }
}
