/*
 * Keeps a single scene-wide registry of added control points, and each one gets a list entry plus
 * a UI row spawned under the container. AddAdditional skips any point whose uid is already
 * registered. Otherwise it records the point in both lists, instantiates and initialises a row,
 * then raises onUpdate. DeleteDevice undoes those steps and also raises onUpdate. DeleteAll calls
 * Delete on each entry and depends on that call removing the entry from allAdditinalDevices.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdditionalAdder : MonoBehaviour
{
    private List<ControlPoint> m_allControlPoints = new List<ControlPoint>();
    private List<AdditionalDevice> m_allAdditinalDevices = new List<AdditionalDevice>();

    [HideInInspector]
    public List<AdditionalUI> allAdditionalUI = new List<AdditionalUI>();

    [SerializeField] Transform container = null;
    [SerializeField] AdditionalUI prefab = null;
    public static AdditionalAdder instance;

    public System.Action onUpdate;
    [HideInInspector]
    public List<ControlPoint> AllControlPoints { get => m_allControlPoints; set => m_allControlPoints = value; }
    [HideInInspector]
    public List<AdditionalDevice> allAdditinalDevices { get => m_allAdditinalDevices; set => m_allAdditinalDevices = value; }

    /// <summary>
    /// A newer instance replaces the static reference, and the previous component is destroyed, not
    /// its GameObject.
    /// </summary>
    private void Awake()
    {
        if(instance != null)
        {
            Destroy(instance);
        }
        instance = this;
    }

    public void AddAdditional(ControlPoint point)
    {
        if (AlreadyHave(point)) return;

        allAdditinalDevices.Add(point);
        AllControlPoints.Add(point);

        AdditionalUI ui = Instantiate(prefab, container);
        ui.Init(point);

        allAdditionalUI.Add(ui);

        onUpdate?.Invoke();
    }

    public void DeleteDevice(AdditionalDevice device)
    {
        allAdditinalDevices.Remove(device);
        // Only control points are held in AllControlPoints, so other AdditionalDevice kinds skip
        // this removal.
        ControlPoint point = device as ControlPoint;
        if(point != null)
        {
            AllControlPoints.Remove(point);
        }

        // The break is required because removing from allAdditionalUI while the foreach keeps
        // enumerating would throw; only the first row bound to the device is removed.
        foreach(var item in allAdditionalUI)
        {
            if(item.currentAdditional == device)
            {
                Destroy(item.gameObject);
                allAdditionalUI.Remove(item);
                break;
            }
        }

        onUpdate?.Invoke();
    }

    public void DeleteAll()
    {
        // i is never incremented: index 0 is reused because each Delete is expected to shrink the
        // list, and the loop ends once Count reaches 0.
        for (int i = 0; i < allAdditinalDevices.Count;)
        {
            allAdditinalDevices[i].Delete();
        }
    }

    private bool AlreadyHave(ControlPoint point)
    {
        for(int i = 0; i < allAdditinalDevices.Count; i++)
        {
            if(allAdditinalDevices[i].uid == point.uid)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Matches on uid rather than on the reference, so a different object with the same uid counts
    /// as already present.
    /// </summary>
    public bool AlreadyHave(Device dev)
    {
        foreach(var item in allAdditinalDevices)
        {
            if(item.uid == dev.uid)
            {
                return true;
            }
        }
        return false;
    }
}
