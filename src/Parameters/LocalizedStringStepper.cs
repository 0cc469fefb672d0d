/*
 * Steps through a fixed list of terms with next and previous buttons and shows the current term.
 * It goes through an I2 Localize component when one is found and is written as plain text
 * otherwise. The integer value is the term index, mirrored when inverse is set. currentIndex is
 * the shared state: the buttons move it one step, the Value setter clamps it, and each path
 * disables the button that would leave the range. Setup runs in Awake, so other components can set
 * Value from their own Start.
 */
using I2.Loc;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Parameters
{
    public class LocalizedStringStepper : MultyTypeIntParameter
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
        /// Mirrors the index. Example with 5 terms: index 1 reads as Value 3, and setting Value 3
        /// selects index 1.
        /// </summary>
        [SerializeField]
        private bool inverse;
        [SerializeField]
        private bool needLocalize = true;

        private Localize localizedString;

        private int currentIndex;

        /// <summary>
        /// Prefix prepended to each term before it is handed to the Localize component.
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

        private void Awake()
        {
            Initialize();
            // Listeners are added after Initialize, so the initial text and button states raise no
            // event.
            next.onClick.AddListener(NextValue);
            prev.onClick.AddListener(PrevValue);
        }

        protected virtual void Start() { }

        #endregion

        #region Methods

        private void NextValue()
        {
            prev.interactable = true;
            // The increment is not bounds-checked; the index stays valid only because next is
            // disabled at the last index.
            currentIndex++;

            if (currentIndex == terms.Length - 1)
            {
                next.interactable = false;
            }

            SetString(terms[currentIndex]);

            // Reports Value, so listeners get the index mapped through inverse.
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

        /// <summary>
        /// Holds the last state passed to SetInteractable. SetClampedValue uses it, so a disabled
        /// stepper stays disabled when its value is set from code.
        /// </summary>
        public bool IsInteractive { get; private set; }

        public override void SetInteractable(bool value)
        {
            this.next.interactable = value;
            this.prev.interactable = value;
            this.IsInteractive = value;
            if (value)
            {
                // Re-enabling both buttons would allow stepping past an end, so the end checks are
                // applied again.
                CheckInteractive();
            }
        }

        private void CheckInteractive()
        {
            if (currentIndex == 0)
            {
                prev.interactable = false;
            }

            if (currentIndex == terms.Length - 1)
            {
                next.interactable = false;
            }
        }

        protected virtual void Initialize()
        {
            // Sets IsInteractive to true before the buttons are configured below.
            SetInteractable(true);
            if (!mainText)
            {
                mainText = GetComponentInChildren<Text>();
            }

            // With needLocalize off no Localize component is looked up, so SetString writes terms
            // to mainText directly.
            if (needLocalize && !localizedString)
            {
                localizedString = GetComponentInChildren<Localize>();
            }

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
            // Maps Value back to an index, then clamps. Example with 4 terms and inverse: setting
            // 0 selects index 3, and setting 9 maps to -6 and clamps to 0.
            int goValue = inverse ? terms.Length - 1 - value : value;
            currentIndex = Mathf.Clamp(goValue, 0, terms.Length - 1);
            SetString(terms[currentIndex]);
            next.interactable = IsInteractive;
            prev.interactable = IsInteractive;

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
                if (localizedString)
                {
                    localizedString.Term = LOCALIZED_FOLDER + txt;
                }
                else
                {
                    mainText.text = txt;
                }

                // Even with a Localize component, the raw term is written to mainText when
                // Localize.MainTranslation is null.
                if (Localize.MainTranslation == null)
                {
                    mainText.text = txt;
                }

                // For unlocalized steppers only, a "-" term is displayed as the translation of a
                // fixed term instead of the dash itself.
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
            // Editor-time check: lists shorter than two are left alone. Elsewhere terms must not
            // be empty, since terms[currentIndex] is read without a check.
            if (terms.Length < 2)
                return;
            startIndex = Mathf.Clamp(startIndex, 0, terms.Length - 1);
            Initialize();
        }

        public string[] Values => terms;

        #endregion
    }
}
