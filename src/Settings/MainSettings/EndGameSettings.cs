/*
 * Binds the club name, page, phone and logo controls to the static FinalStatisticSettings in both
 * directions. User edits are written straight into FinalStatisticSettings. Sync, subscribed to
 * FinalStatisticSettings.onSync from Awake until OnDestroy, copies the stored values back into the
 * controls. For the logo, the picker's texture goes in and the picker's string is refreshed from
 * ClubLogoPath.
 */
using FinalStatistic;
using Parameters;
using SRDebugger.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Settings.MainSettings
{
    public class EndGameSettings : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private StringInputField clubNameField;

        [SerializeField]
        private StringInputField clubPageField;

        [SerializeField]
        private StringInputField clubPhoneField;

        [SerializeField]
        private ImagePickerParameter logoPicker;

        [SerializeField]
        private RawImage logoImage;
        #endregion

        #region MonoBehavior

        private void Awake()
        {
            // Subscribing in Awake rather than Start lets the UI catch an onSync raised before
            // this object's Start.
            FinalStatisticSettings.onSync += Sync;
        }

        private void Start()
        {
            AddListeners();
        }

        private void OnDestroy()
        {
            // Unsubscribing stops the static event from calling this component after it is
            // destroyed.
            FinalStatisticSettings.onSync -= Sync;
        }

        #endregion

        #region Methods

        private void AddListeners()
        {
            clubNameField.onValueChanged += (string val) =>
            {
                FinalStatisticSettings.ClubName = val;
            };
            clubPageField.onValueChanged += (string val) =>
            {
                FinalStatisticSettings.ClubPage = val;
            };
            clubPhoneField.onValueChanged += (string val) =>
            {
                FinalStatisticSettings.ClubPhone = val;
            };

            logoPicker.onImageChanged += () =>
            {
                FinalStatisticSettings.ClubLogo = logoPicker.Texture;
                // The path shown by the picker is read from FinalStatisticSettings after the
                // texture is stored, not taken from the picker itself.
                logoPicker.StringValue = FinalStatisticSettings.ClubLogoPath;
                logoImage.texture = logoPicker.Texture;
                logoImage.SizeToParent();

                // A RawImage without a texture draws a plain rectangle, so alpha 0 hides it until
                // a logo is set.
                if (logoImage.texture == null)
                    logoImage.color = new Color(1, 1, 1, 0);
                else
                    logoImage.color = new Color(1, 1, 1, 1);
            };
        }

        private void Sync()
        {
            clubNameField.Value = FinalStatisticSettings.ClubName;
            clubPageField.Value = FinalStatisticSettings.ClubPage;
            clubPhoneField.Value = FinalStatisticSettings.ClubPhone;
            logoImage.texture = FinalStatisticSettings.ClubLogo;
            logoPicker.StringValue = FinalStatisticSettings.ClubLogoPath;
            // Sized after the texture is assigned, so the sizing uses the new logo.
            logoImage.SizeToParent();

            if (logoImage.texture == null)
                logoImage.color = new Color(1, 1, 1, 0);
            else
                logoImage.color = new Color(1, 1, 1, 1);
        }
        #endregion
    }

}
