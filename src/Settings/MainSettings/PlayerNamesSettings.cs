/*
 * Keeps one stepper in step with DefaultGameNames.IsRandomNames. onSync pushes the stored integer
 * into the stepper, and the stepper's user changes are written back. Subscriptions are made in
 * Awake and Start and removed in OnDestroy.
 */
using Parameters;
using UnityEngine;

namespace Settings.MainSettings
{
    public class PlayerNamesSettings : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private LocalizedStringStepper isRandomNamesStringStepper;

        #endregion

        #region MonoBehavior

        private void Awake()
        {
            DefaultGameNames.onSync += Sync;
        }

        private void Start()
        {
            AddListeners();
        }

        #endregion

        #region Methods

        private void Sync()
        {
            // Setting Value on the stepper does not raise its onValueChanged, so this does not
            // loop back into IsRandomNames.
            isRandomNamesStringStepper.Value = DefaultGameNames.IsRandomNames;
            Debug.Log($"Sync UI {isRandomNamesStringStepper.Value}");
        }

        private void AddListeners()
        {
            isRandomNamesStringStepper.onValueChanged += (int val) =>
            {
                DefaultGameNames.IsRandomNames = val;
            };
        }

        private void RemoveListeners()
        {
            // Clears every subscriber of the stepper's onValueChanged, not only the one added
            // here.
            isRandomNamesStringStepper.RemoveEvents();
        }
        #endregion

        #region Cleanup
        private void OnDestroy()
        {
            DefaultGameNames.onSync -= Sync;
            RemoveListeners();
        }
        #endregion
    }
}
