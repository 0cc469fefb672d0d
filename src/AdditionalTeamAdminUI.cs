/*
 * Shows a panel for extra devices in the admin team layout. It reuses the HideTeamAdmin hide and
 * show mechanics, but visibility depends on how many device panels are spawned rather than on team
 * players. AddDevice and DeleteDevice keep the tracked list in step with the scene objects, then
 * re-apply teamHide, whose setter will not hide while the list is non-empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdditionalTeamAdminUI : HideTeamAdmin
{
    /// <summary>
    /// Родительский элемент для экземпляров устройств
    /// </summary>
    [SerializeField]
    private RectTransform spawnContainer;

    [SerializeField]
    private AdditionalUIAdmin additionalUIAdmin;

    /// <summary>
    /// Список устройств для спавна
    /// </summary>
    private List<AdditionalUIAdmin> additionalUIAdmins = new List<AdditionalUIAdmin>();

    private void Start()
    {
        // Asks to hide at startup; the setter keeps the panel visible if devices were already
        // added.
        teamHide = true;
    }

    public override bool teamHide
    {
        get
        {
            return m_teamHide;
        }
        set
        {
            m_teamHide = value;

            // Replaces the base check on team.havePlayers: any spawned device panel forces the
            // panel to stay shown.
            if (haveDevices)
            {
                m_teamHide = false;
            }

            layoutElement.ignoreLayout = m_teamHide;

            canvasGroup.AlphaAndRaycastAndInteractiveToggle(!m_teamHide);
        }
    }

    private bool haveDevices
    {
        get
        {
            return additionalUIAdmins.Count > 0;
        }
    }

    /// <summary>
    /// Добавить интерфейс
    /// </summary>
    /// <param name="device"></param>
    public void AddDevice(AdditionalDevice device)
    {
        // Each device gets its own copy of the prefab, parented under spawnContainer and bound to
        // that device before it is tracked.
        var additionalUIAdminClone = Instantiate(additionalUIAdmin, spawnContainer);
        additionalUIAdminClone.Initialize(device);
        additionalUIAdmins.Add(additionalUIAdminClone);
        teamHide = false;
    }

    /// <summary>
    /// Удалить интерфейс
    /// </summary>
    /// <param name="device"></param>
    public void DeleteDevice(AdditionalDevice device)
    {
        for (int i = 0; i < additionalUIAdmins.Count; i++)
        {
            if (additionalUIAdmins[i].currentDevice == device)
            {
                Destroy(additionalUIAdmins[i].gameObject);
                additionalUIAdmins.Remove(additionalUIAdmins[i]);
                // Steps back after a removal so the element that shifted into slot i is also
                // checked, which removes every panel bound to the device, not just the first.
                i--;
            }
        }

        // Hiding only takes effect once no panels remain: with two devices and one deleted, the
        // count is 1 and the panel stays shown.
        teamHide = true;
    }
}
