// Stand-in for the line graphic of the UI extensions package (UnityEngine.UI.Extensions).
namespace UnityEngine.UI.Extensions
{
    /// <summary>A line through points in the object's local space; the points are held, nothing is drawn.</summary>
    public class UILineRenderer : MaskableGraphic
    {
        [SerializeField] private Vector2[] m_points = new Vector2[0];

        /// <summary>The line's points; change elements in place and call UpdateDraw.</summary>
        public Vector2[] Points
        {
            get { return m_points; }
            set { m_points = value ?? new Vector2[0]; }
        }

        /// <summary>Redraws the line from the current points; there is no drawing here.</summary>
        public void UpdateDraw()
        {
        }
    }
}
