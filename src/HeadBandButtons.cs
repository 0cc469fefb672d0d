/*
 * Wires three buttons. The two search buttons first clear the selected headbands and the taggers,
 * then ask Handler to search for the radio base or for all headbands. The third button selects
 * every headband.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeadBandButtons : MonoBehaviour
{
    [SerializeField] private Button findRadioBaseButton;
    [SerializeField] private Button findDevicesButton;
    [SerializeField] private Button SelectAllButton;

    private void Start()
    { 
        findRadioBaseButton.onClick.AddListener(FindRadioBase);
        findDevicesButton.onClick.AddListener(FindHeadBands);
        SelectAllButton.onClick.AddListener(SelectAllBands);
    }

    private void FindRadioBase()
    {
        HeadBandConfiguration.instance.ClearSelectedbands(); 
        TaggerAdder.instance.ClearTaggers();
        Handler.instance.FindRadiobase();
    }


    /// <summary>
    /// Clears the same state as FindRadioBase, but with taggers first.
    /// </summary>
    private void FindHeadBands()
    {
        TaggerAdder.instance.ClearTaggers();
        HeadBandConfiguration.instance.ClearSelectedbands();
        Handler.instance.FindAllHeadbands();
    }


    private void TestActivate()
    {
        Handler.instance.TestActivate();
    }

    private void SelectAllBands()
    {
        HeadBandConfiguration.instance.SelectAllHeadbands();
    }
}
