/*
 * A Button that toggles a bool. Each click flips Value, which swaps imageToChange to trueSprite or
 * falseSprite, and then raises onValueChanged with the new value. Assigning Value from code swaps
 * the sprite but raises no event. The click listener is added in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ToggleSwitchImage : MonoBehaviour
{
    [SerializeField]
    private Sprite trueSprite;
    [SerializeField]
    private Sprite falseSprite;
    [SerializeField]
    private Image imageToChange;
    private bool m_value = false;
    public bool Value 
    {
        get
        {
            return m_value;
        }
        set
        {
            m_value = value;
            if (m_value)
            {
                imageToChange.sprite = trueSprite;
            }
            else
            {
                imageToChange.sprite = falseSprite;
            }
        }
    }

    /// <summary>
    /// Fetched with GetComponent on every access, and RequireComponent guarantees that a Button
    /// exists.
    /// </summary>
    Button button { get { return GetComponent<Button>(); } }

    public System.Action<bool> onValueChanged;

    private void Start()
    {
        AddListener();
    }

    private void AddListener()
    {
        button.onClick.AddListener(onClick);
    }
    private void onClick()
    {
        Value = !Value;
        onValueChanged?.Invoke(m_value);
    }

    private void RemoveListener()
    {
        button.onClick.RemoveListener(onClick);
    }

    private void OnDestroy()
    {
        RemoveListener();
    }
}
