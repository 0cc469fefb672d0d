/*
 * Hides or shows one team's admin panel by taking it out of the layout and switching its canvas
 * group, but never hides a panel whose team has players.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideTeamAdmin : MonoBehaviour
{
    [SerializeField]
    protected CanvasGroup canvasGroup;
    [SerializeField]
    protected LayoutElement layoutElement;

    /// <summary>
    /// Assigned from code; the teamHide setter reads it, so it must be set first.
    /// </summary>
    [HideInInspector]
    public Team team;

    protected bool m_teamHide;

    public virtual bool teamHide
    {
        get
        {
            return m_teamHide;
        }
        set
        {
            m_teamHide = value;

            if (team.havePlayers)
            {
                m_teamHide = false;
            }

            layoutElement.ignoreLayout = m_teamHide;

            canvasGroup.AlphaAndRaycastAndInteractiveToggle(!m_teamHide);
        }
    }
}
