using System;
using System.ComponentModel;
using System.Runtime;
using System.Runtime.CompilerServices;
using DarkTonic.MasterAudio;
using SRDebugger.Internal;
using SRF.Service;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Object = System.Object;

#if UNITY_EDITOR
using UnityEditor;
using UnityEngine.EventSystems;
#endif

#pragma warning disable CS0067

public delegate void SROptionsPropertyChanged(Object sender, string propertyName);

public class SROptions : INotifyPropertyChanged
{
    public static SROptions Current {
        get { return _current; }
    }

    /// <summary>
    /// Registers the options container with the debugger.
    /// Runs automatically after scenes are loaded.
    /// </summary>
    [RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType.AfterSceneLoad)]
    public static void OnStartup()
    {
        SRServiceManager.GetService<InternalOptionsRegistry>().AddOptionContainer(Current);
    }

    /// <summary>
    /// Useful if not using databinding, provides OnPropertyChanged event.
    /// </summary>
    public event SROptionsPropertyChanged PropertyChanged;

    /// <summary>
    /// Sets options property.
    /// </summary>
    /// <param name="propertyName">Property name to set</param>
    public void OnPropertyChanged(string propertyName)
    {
        // SROptionsPropertyChanged
        if (PropertyChanged != null)
        {
            PropertyChanged(this, propertyName);
        }

        // Databinding Property Changed
        if (InterfacePropertyChangedEventHandler != null)
        {
            InterfacePropertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    // Private databinding INotifyPropertyChanged implementation
    event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged {
        add { InterfacePropertyChangedEventHandler += value; }
        remove { InterfacePropertyChangedEventHandler -= value; }
    }

    private event PropertyChangedEventHandler InterfacePropertyChangedEventHandler;

    private static readonly SROptions _current = new SROptions();

    /// <summary>
    /// Inherits the display name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class DisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
    {
        public DisplayNameAttribute(string displayName) : base(displayName) {}
    }

    /// <summary>
    /// Inherits the increment value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IncrementAttribute : SRDebugger.IncrementAttribute
    {
        public IncrementAttribute(double increment) : base(increment) {}
    }

    /// <summary>
    /// Inherits the number range value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : SRDebugger.NumberRangeAttribute
    {
        public NumberRangeAttribute(double min, double max) : base(min, max) {}
    }

    /// <summary>
    /// Inherits the sorting priority value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class SortAttribute : SRDebugger.SortAttribute
    {
        public SortAttribute(int priority) : base(priority) {}
    }
}

public class closedemo : MonoBehaviour
{
    public void CloseDemo()
    {
        Application.Quit();
    }
}
