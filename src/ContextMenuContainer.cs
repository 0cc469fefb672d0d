/*
 * Singleton host for the player and additional-device context menus, driven through static
 * methods. All of them read the instance set in Awake, so none may run before it. Each Show first
 * hides everything, so only one menu is visible at a time. It then turns on the dark background
 * and the matching menu, hands that menu its target and moves the anchor under the cursor.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContextMenuContainer : MonoBehaviour
{
    public static ContextMenuContainer instance;
    [SerializeField]
    private Button blackBackground;
    [SerializeField]
    private PlayerContextMenu playerContextMenu;
    [SerializeField]
    private AdditionalContextMenu additionalContextMenu;
    [SerializeField]
    private RectTransform anchor;


    private void Awake()
    {
        if (instance != null)
        {
            Destroy(instance);
        }
        instance = this;
    }

    private void Start()
    {
        Hide();
    }

    public static void Show(Player player)
    {
        Hide();
        instance.blackBackground.gameObject.SetActive(true);
        instance.playerContextMenu.gameObject.SetActive(true);
        instance.playerContextMenu.Show(player);
        SetPosition();
    }


    public static void Show(AdditionalDevice device)
    {
        Hide();
        instance.blackBackground.gameObject.SetActive(true);
        instance.additionalContextMenu.gameObject.SetActive(true);
        instance.additionalContextMenu.Show(device);
        SetPosition();
    }

    public static void Hide()
    {
        instance.blackBackground.gameObject.SetActive(false);
        instance.playerContextMenu.gameObject.SetActive(false);
        instance.additionalContextMenu.gameObject.SetActive(false);
    }

    private static void SetPosition()
    {
        // The anchor goes 5 pixels below the mouse position in screen coordinates, with z fixed at
        // 0.
        instance.anchor.GetComponent<RectTransform>().position = new Vector3(Input.mousePosition.x, Input.mousePosition.y - 5, 0);
    }
}
