/*
 * Displays a Radiobase's read-only properties and lets the user change its frequency. FillValues
 * binds a base, writes its values into the ConstantValueParameter fields and subscribes to its
 * onUpdate so the view refreshes. DeleteValues unbinds the base and hides the identity fields.
 * Frequency edits from the input field go through RadiobaseHandler, but only while a base is
 * bound.
 */
using UnityEngine;

public class RadiobaseConfiguration : MonoBehaviour
{
    public Radiobase currentBase { get; private set; }

    [SerializeField] private ConstantValueParameter revision;
    [SerializeField] private ConstantValueParameter version;
    [SerializeField] private ConstantValueParameter uid;
    [SerializeField] private ConstantValueParameter _name;
    [SerializeField] private ConstantValueParameter comport;

    [SerializeField] private ConstantValueParameter baudRate;
    [SerializeField] private ConstantValueParameter readBufferSize;

    [SerializeField] private Parameters.InputFieldIntParameter freqInputField;

    [SerializeField] private RadiobaseHandler radiobaseHandler;

    private void Start()
    {
        AddListeners();
    }

    private void AddListeners()
    {
        freqInputField.onValueChanged += FreqChange;
    }

    private void RemoveListeners()
    {
        freqInputField.onValueChanged -= FreqChange;
    }

    /// <summary>
    /// Edits made with no bound base are dropped, not queued.
    /// </summary>
    private void FreqChange(int value)
    {
        if(currentBase == null)
            return;

        radiobaseHandler.ChangeFrequency(currentBase, value);
    }

    public void FillValues(Radiobase rb)
    {
        currentBase = rb;
        UpdateValues();
        currentBase.onUpdate += OnUpdateBase;
    }

    /// <summary>
    /// Only the five identity fields are hidden. The baud rate, buffer size and frequency fields
    /// keep their last values.
    /// </summary>
    public void DeleteValues()
    {
        if(currentBase != null)
            currentBase.onUpdate -= OnUpdateBase;

        currentBase = null;

        revision.SetActive(false);
        version.SetActive(false);
        uid.SetActive(false);
        _name.SetActive(false);
        comport.SetActive(false);
    }

    void OnUpdateBase()
    {
        UpdateValues();
    }


    private void UpdateValues()
    {
        revision.SetValue(currentBase.revision);
        version.SetValue(currentBase.version);
        uid.SetValue(currentBase.uid);
        _name.SetValue(currentBase.name);
        comport.SetValue(currentBase.serialPort.PortName);

        // FreqChange is detached while Value is set here, so any change event raised by this
        // assignment does not send a frequency back to the radiobase.
        RemoveListeners();

        // A base reporting version 0 gets its frequency shown as 1 and locked. Other versions show
        // and allow editing of their stored frequency.
        if(currentBase.version == 0)
        {
            freqInputField.Value = 1;
            freqInputField.SetInteractive(false);
        }
        else
        {
            freqInputField.SetInteractive(true);
            freqInputField.Value = currentBase.frequency;
        }

        AddListeners();

        baudRate.SetValue(currentBase.serialPort.BaudRate);
        readBufferSize.SetValue(currentBase.serialPort.ReadBufferSize);
    }
}
