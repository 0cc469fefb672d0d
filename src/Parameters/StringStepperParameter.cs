/*
 * Steps through a fixed list of terms with next and previous buttons. Each term is shown through
 * an I2 Localize component when one is found and as plain text otherwise. The integer value is the
 * index into terms, mirrored when inverse is set. Button clicks report it through onValueChanged,
 * while the Value setter only updates the display. Setup and listener wiring happen in an
 * overridable Start, and the buttons are enabled except at the ends of the list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

namespace Parameters
{
    public class StringStepperParameter : MultyTypeIntParameter
    {
        #region Fields

        [SerializeField]
        private string[] terms;
        [SerializeField]
        protected Button next;
        [SerializeField]
        protected Button prev;
        [SerializeField]
        private int startIndex;
        /// <summary>
        /// With 3 terms and inverse set, index 0 reads as Value 2.
        /// </summary>
        [SerializeField]
        private bool inverse;
        [SerializeField]
        private bool needLocalize = true;

        private Localize localizedString;

        private int currentIndex;

        /// <summary>
        /// Prefix added to each term to form the Localize term name.
        /// </summary>
        private const string LOCALIZED_FOLDER = "LocalizedStringStepper/";

        #endregion

        #region Properties

        public int TermsCount => terms.Length;
        public override int Value
        {
            get
            {
                if (inverse)
                    return terms.Length - 1 - currentIndex;
                return currentIndex;
            }
            set => SetClampedValue(value);
        }

        #endregion

        #region Unity
        /// <summary>
        /// Subclasses that override Start must call this base to get the text, buttons and
        /// listeners set up.
        /// </summary>
        protected virtual void Start()
        {
            Initialize();
            next.onClick.AddListener(NextValue);
            prev.onClick.AddListener(PrevValue);
        }

        #endregion

        #region Methods

        private void NextValue()
        {
            prev.interactable = true;
            // The increment is not bounds-checked; the index stays valid only because next is
            // disabled on the last term.
            currentIndex++;

            if (currentIndex == terms.Length - 1)
            {
                next.interactable = false;
            }

            SetString(terms[currentIndex]);

            // Reports Value, which accounts for inverse like the Value getter.
            onValueChanged?.Invoke(Value);
        }

        private void PrevValue()
        {
            next.interactable = true;
            currentIndex--;

            if (currentIndex == 0)
            {
                prev.interactable = false;
            }

            SetString(terms[currentIndex]);

            onValueChanged?.Invoke(Value);
        }

        public void RemoveEvents()
        {
            onValueChanged = null;
        }

        protected virtual void Initialize()
        {
            if (!mainText)
            {
                mainText = GetComponentInChildren<Text>();
            }

            if (needLocalize && !localizedString)
            {
                localizedString = GetComponentInChildren<Localize>();
            }

            // startIndex is used as given here; it is clamped only by OnValidate in the editor.
            currentIndex = startIndex;
            SetString(terms[currentIndex]);
            next.interactable = true;
            prev.interactable = true;

            if (currentIndex == 0)
            {
                prev.interactable = false;
            }

            if (currentIndex == terms.Length - 1)
            {
                next.interactable = false;
            }
        }

        private void SetClampedValue(int value)
        {
            // Example with 4 terms and inverse: Value 1 → index 2, and Value -3 → 6 → clamped to
            // 3.
            int goValue = inverse ? terms.Length - 1 - value : value;
            currentIndex = Mathf.Clamp(goValue, 0, terms.Length - 1);
            SetString(terms[currentIndex]);
            // Both buttons are re-enabled regardless of any earlier disabling, then the end checks
            // run.
            next.interactable = true;
            prev.interactable = true;

            if (currentIndex == 0)
            {
                prev.interactable = false;
            }

            if (currentIndex == terms.Length - 1)
            {
                next.interactable = false;
            }
        }

        /// <summary>
        /// Задание текущего текста списка
        /// </summary>
        /// <param name="txt">Имя для Локализации</param>
        private void SetString(string txt)
        {
            try
            {
                // The Localize component receives the prefixed term; without one, the raw term is
                // written to mainText.
                if (localizedString)
                {
                    localizedString.Term = LOCALIZED_FOLDER + txt;
                }
                else
                {
                    mainText.text = txt;
                }

                if (Localize.MainTranslation == null)
                {
                    mainText.text = txt;
                }

                // For steppers without localization, a dash term shows a translated fixed term
                // instead.
                if (!needLocalize && txt == "-")
                {
                    mainText.text = LocalizationManager.GetTranslation("нет");
                    Debug.LogError("Check what it’s for");
                }
            }
            catch (Exception e)
            {
                Debug.Log("StringStepper Exception with " + txt + " ::: " + e.Message);
            }
        }

        private void OnValidate()
        {
            // Editor-time only. Lists shorter than two are left untouched, and elsewhere terms
            // must not be empty, since terms[currentIndex] is read without a check.
            if (terms.Length < 2)
                return;
            startIndex = Mathf.Clamp(startIndex, 0, terms.Length - 1);
            Initialize();
        }

        public string[] Values => terms;

        #endregion
    }
}
