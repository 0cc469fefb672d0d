/*
 * Holds the one connected radiobase: AddRadiobase records it, switches the menu to its connected
 * state and fills the configuration fields, and DeleteRadiobase clears all three.
 */
using UnityEngine;

public class RadiobaseAdder : MonoBehaviour
{
    [SerializeField] private RadiobaseConfiguration radiobaseConfiguration;
    [SerializeField] private RadiobaseMenuSwitcher radiobaseMenuSwitcher;

    private Radiobase currentRadiobase;

    public void AddRadiobase(Radiobase rb)
    {
        currentRadiobase = rb;
        radiobaseMenuSwitcher.ConnectRadiobase();
        radiobaseConfiguration.FillValues(rb);
    }

    public void DeleteRadiobase()
    {
        currentRadiobase = null;
        radiobaseMenuSwitcher.DisconnectRadiobase();
        radiobaseConfiguration.DeleteValues();
    }
}
