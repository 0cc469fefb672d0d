/*
 * Binds one additional device to a name input and an ID label. Initialize stores the device, wires
 * the input field and the device's name-changed event, then fills the UI. Typed names go to
 * SaveName, and device name changes come back through UpdateUI. A right-click opens a context
 * menu, and OnDestroy removes both subscriptions.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AdditionalUIAdmin : MonoBehaviour, IPointerClickHandler {
    [SerializeField] InputField nameField;
    [SerializeField] Text idText;

    AdditionalDevice m_currentDevice;
    public AdditionalDevice currentDevice {
        get {
            return m_currentDevice;
        }
        private set {
            m_currentDevice = value;
        }
    }

    public void Initialize(AdditionalDevice device) {
        currentDevice = device;
        nameField.onValueChanged.AddListener(OnNameChangedInput);
        AddListeners();
        UpdateUI();
    }

    void UpdateUI() {
        // The listener is detached while the text is set because assigning InputField.text raises
        // onValueChanged, which would call SaveName with the value just read back.
        nameField.onValueChanged.RemoveListener(OnNameChangedInput);
        nameField.text = currentDevice.Name;
        nameField.onValueChanged.AddListener(OnNameChangedInput);

        idText.text = currentDevice.id.ToString();
    }

    private void OnNameChangedInput(string value) {
        currentDevice.SaveName(value);
    }

    private void OnNameChanged() {
        UpdateUI();
    }

    private void AddListeners() {
        currentDevice.onNameChanged += OnNameChanged;
    }
    private void RemoveListeners() {
        currentDevice.onNameChanged -= OnNameChanged;
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (eventData.button == PointerEventData.InputButton.Right) {
            ContextMenuContainer.Show(currentDevice);
        }
    }

    /// <summary>
    /// Unsubscribing stops the device's event from calling into this destroyed component.
    /// </summary>
    private void OnDestroy() {
        nameField.onValueChanged.RemoveListener(OnNameChangedInput);
        RemoveListeners();
    }

}
