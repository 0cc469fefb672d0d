/*
 * Context menu for one headband. Show stores the clicked band, places the menu at the cursor and
 * shows the frequency row only when the current radio base has a frequency. Each button handler
 * then passes the stored band, or the whole selection in HeadBandConfiguration, to HeadbandHandler
 * or MasterSlaveHandler, and closes the menu through hideAction. Hide clears the stored band, so
 * the handlers that guard on it do nothing until Show is called again.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

using static LowLevel.Translator;
using Parameters;

namespace ContextMenuConfigurator
{
    public class ContextMenuHeadband : MonoBehaviour
    {
        [SerializeField]
        HeadbandHandler headbandHandler;

        [Header("Frequency parameter")]
        [SerializeField]
        InputFieldIntParameter inputFrequency;

        [Header("Frequency parameter")]
        [SerializeField]
        InputFieldIntParameter inputSlaveID;

        [SerializeField]
        GameObject frequencyGO;

        [SerializeField]
        RadiobaseConfiguration radiobaseConfiguration;

        public Action hideAction;

        [SerializeField]
        GameObject contextMenuContainer;

        /// <summary>
        /// Band picked by the last Show. It is null after Hide, which makes the guarded handlers
        /// return early without closing the menu.
        /// </summary>
        HeadBand currentHeadband;

        public void Hide()
        {
            currentHeadband = null;
            contextMenuContainer.SetActive(false);
        }

        private void HideContextMenu()
        {
            // Does not hide this menu directly. ContextMenuMain subscribes its Hide here, and that
            // in turn calls this class's Hide and the tagger menu's Hide.
            hideAction?.Invoke();
        }

        public void Show(HeadBand band)
        {
            currentHeadband = band;
            contextMenuContainer.SetActive(true);
            // Screen-space cursor position moved 5 pixels lower, so the menu opens just below the
            // pointer.
            contextMenuContainer.GetComponent<RectTransform>().position = new Vector3(Input.mousePosition.x, Input.mousePosition.y - 5, 0);

            // The frequency input is refilled from the base each time the menu opens, so an
            // earlier unsent edit is discarded.
            if (radiobaseConfiguration.currentBase.HaveFrequency)
            {
                frequencyGO.SetActive(true);
                inputFrequency.Value = radiobaseConfiguration.currentBase.frequency;
            }
            else
            {
                frequencyGO.SetActive(false);
            }
        }

        public void SetSlave()
        {
            if (currentHeadband == null)
            {
                return;
            }

            int slaveId = inputSlaveID.Value;

            MasterSlaveHandler.instance.SetSlave(currentHeadband, slaveId);

            HideContextMenu();
        }

        public void ForgetSlave()
        {
            if (currentHeadband == null)
            {
                return;
            }

            MasterSlaveHandler.instance.ForgetSlave(currentHeadband, null);

            HideContextMenu();
        }

        public void MakeSlave()
        {
            if (currentHeadband == null)
            {
                return;
            }

            MasterSlaveHandler.instance.MakeSlave(currentHeadband, null);

            HideContextMenu();
        }

        public void MakeMaster()
        {
            if (currentHeadband == null)
            {
                return;
            }

            MasterSlaveHandler.instance.MakeMaster(currentHeadband, null);

            HideContextMenu();
        }

        public void UpdateHeadband()
        {
            if (currentHeadband == null)
            {
                return;
            }

            headbandHandler.UpdateHeadband(currentHeadband);
            
            HideContextMenu();
        }

        public void TestHeadband()
        {
            if (currentHeadband == null)
            {
                return;
            }

            headbandHandler.TestHeadband(currentHeadband, null);

            HideContextMenu();
        }

        public void Indicate()
        {
            if (currentHeadband == null)
            {
                return;
            }

            // The guard only requires a clicked band, but the command is sent to the selected
            // headbands list rather than to currentHeadband.
            headbandHandler.Indicate(HeadBandConfiguration.instance.selectedHeadbands);
            HideContextMenu();
        }

        /// <summary>
        /// Needs no clicked band: it starts the round on all selected headbands in a single
        /// SendSome call.
        /// </summary>
        public void StartBands()
        {
            headbandHandler.SendSome(HeadBandConfiguration.instance.selectedHeadbands, CommandInfo.StartRoundPlayer, null, null);
            HideContextMenu();
        }

        public void StopBands()
        {
            // Unlike StartBands, the stop command goes out as one Send per selected band.
            foreach (var band in HeadBandConfiguration.instance.selectedHeadbands)
            {
                headbandHandler.Send(band, CommandInfo.StopRoundPlayer, null, null);
            }
            HideContextMenu();
        }

        public void ChangeFrequency()
        {
            // The payload is two ints: the setFrequency sub-command code, then the frequency from
            // the input field. For example, a field value of 5 gives [setFrequency, 5].
            List<int> msg = new List<int>();
            msg.Add((int)FrequencyCharge.setFrequency);
            msg.Add(inputFrequency.Value);

            // Copies the selection at click time, so later changes to the selection list do not
            // alter the set being sent.
            List<HeadBand> bands = new List<HeadBand>(HeadBandConfiguration.instance.selectedHeadbands);

            headbandHandler.SendSome(bands, CommandInfo.chargeStation, msg, (HeadBand band, Base info) =>
            {
                if (band != null && info == Base.OK)
                {
                    // помечаем ленту как нуждающийся в обновлении
                    band.Delete();
                }

                // Any non-OK result for a known band raises an error notification carrying that
                // band's admin_id. A null band is ignored in both branches.
                if (band != null && info != Base.OK)
                {
                    NotificationManager.CreateNotification(NotificationsUI.NotificationType.error, "Ошибка", NotificationManager.NotificationTranslation.GetTranslation(5, band.admin_id));
                }
            });

            HideContextMenu();
        }
    }
}
