using System;

/// <summary>
/// A device beside the headbands (a control point), shown under its own name.
/// </summary>
public class AdditionalDevice : Device
{
    public string Name = "";
    public Status status = Status.NULL;
    public StatsCheck statsCheck = new StatsCheck();
    public int connection;
    public int connectionLosts;

    public Action onNameChanged;
    public Action onConfigUpdate;
    public Action onDelete;

    /// <summary>
    /// Renames the device and keeps the name for its next connection.
    /// </summary>
    public void SaveName(string name)
    {
        Name = name;
        Saver.AdditionalNameSaver.SaveName(this);
        onNameChanged?.Invoke();
    }

    /// <summary>
    /// The device leaves the console: its list entry and card, its admin card and game widget go.
    /// </summary>
    public void Delete()
    {
        AdditionalAdder.instance.DeleteDevice(this);
        Gameplay.instance.DeleteAdditionalFromGame(this);
        onDelete?.Invoke();
    }

    public void UpdateConfig()
    {
        onConfigUpdate?.Invoke();
    }
}
