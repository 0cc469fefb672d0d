/*
 * Declares shared enums, context interfaces and delegates for UI extension components:
 * autocomplete search, gradients, box selection, fancy scroll and grid views, scroll snapping,
 * colour picking and easing. The fancy-view contexts expose their values as Func properties. The
 * owning view therefore supplies callbacks for group count, spacing, cell size and scroll size,
 * which are read when needed rather than stored as fixed numbers.
 */
using System;
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    public enum AutoCompleteSearchType
    {
        ArraySort = 0,
        Linq = 1
    }

    public enum GradientDir
    {
        Vertical = 0,
        Horizontal = 1,
        DiagonalLeftToRight = 2,
        DiagonalRightToLeft = 3
    }

    public enum GradientMode
    {
        Global = 0,
        Local = 1
    }

    public interface IBoxSelectable
    {
        bool selected { get; set; }
        bool preSelected { get; set; }
        /// <summary>
        /// A class derived from Component satisfies this member through its inherited transform
        /// property.
        /// </summary>
        Transform transform { get; }
    }

    public interface IFancyCellGroupContext
    {
        GameObject CellTemplate { get; set; }
        Func<int> GetGroupCount { get; set; }
    }

    /// <summary>
    /// Combines the scroll-rect and cell-group contexts, so a grid context must provide both sets
    /// of members as well as its own spacing and cell-size callbacks.
    /// </summary>
    public interface IFancyGridViewContext : IFancyScrollRectContext, IFancyCellGroupContext
    {
        Func<float> GetStartAxisSpacing { get; set; }
        Func<float> GetCellSize { get; set; }
    }

    public interface IFancyScrollRectContext
    {
        ScrollDirection ScrollDirection { get; set; }
        /// <summary>
        /// Returns the two scroll-size values together as one float tuple.
        /// </summary>
        Func<(float, float)> CalculateScrollSize { get; set; }
    }

    /// <summary>
    /// Internal, so only code in the same assembly can use this interface.
    /// </summary>
    internal interface IScrollSnap
    {
        void ChangePage(int page);
        void SetLerp(bool value);
        int CurrentPage();
        void StartScreenChange();
    }

    public enum MovementDirection
    {
        Left = 0,
        Right = 1,
        Up = 2,
        Down = 3
    }

    public enum MovementType
    {
        Unrestricted = 0,
        Elastic = 1,
        Clamped = 2
    }

    public enum NavigationMode
    {
        Auto = 0,
        Manual = 1
    }

    public enum ResolutionMode
    {
        None = 0,
        PerSegment = 1,
        PerLine = 2
    }

    public enum ScrollDirection
    {
        Vertical = 0,
        Horizontal = 1
    }
}

namespace UnityEngine.UI.Extensions.ColorPicker
{
    /// <summary>
    /// The first four members name the RGBA channels and the last three name the HSV components.
    /// </summary>
    public enum ColorValues
    {
        R = 0,
        G = 1,
        B = 2,
        A = 3,
        Hue = 4,
        Saturation = 5,
        Value = 6
    }
}

namespace UnityEngine.UI.Extensions.EasingCore
{
    /// <summary>
    /// After Linear at 0, the members form three runs of ten (In, Out, InOut), each listing the
    /// curve families in the same alphabetical order.
    /// </summary>
    public enum Ease
    {
        Linear = 0,
        InBack = 1,
        InBounce = 2,
        InCirc = 3,
        InCubic = 4,
        InElastic = 5,
        InExpo = 6,
        InQuad = 7,
        InQuart = 8,
        InQuint = 9,
        InSine = 10,
        OutBack = 11,
        OutBounce = 12,
        OutCirc = 13,
        OutCubic = 14,
        OutElastic = 15,
        OutExpo = 16,
        OutQuad = 17,
        OutQuart = 18,
        OutQuint = 19,
        OutSine = 20,
        InOutBack = 21,
        InOutBounce = 22,
        InOutCirc = 23,
        InOutCubic = 24,
        InOutElastic = 25,
        InOutExpo = 26,
        InOutQuad = 27,
        InOutQuart = 28,
        InOutQuint = 29,
        InOutSine = 30
    }

    /// <summary>
    /// Takes a progress value t and returns the eased value for it.
    /// </summary>
    public delegate float EasingFunction(float t);
}
