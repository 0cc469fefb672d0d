// Stand-in for the I2 Localization asset (I2.Loc): current language, term translations and the Localize component.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public delegate void OnLocalizeCallback();

    /// <summary>No language data ships with the scripts: a term is its own translation.</summary>
    public static class LocalizationManager
    {
        private static readonly List<string> languages = new List<string> { "English", "Russian" };
        private static string currentLanguage = "English";

        public static event OnLocalizeCallback OnLocalizeEvent;

        /// <summary>Setting a new language raises OnLocalizeEvent.</summary>
        public static string CurrentLanguage
        {
            get { return currentLanguage; }
            set
            {
                if (string.IsNullOrEmpty(value) || value == currentLanguage)
                {
                    return;
                }
                currentLanguage = value;
                if (!languages.Contains(value))
                {
                    languages.Add(value);
                }
                OnLocalizeEvent?.Invoke();
            }
        }

        public static string GetTranslation(string Term)
        {
            return Term;
        }

        public static List<string> GetAllLanguages()
        {
            return languages.ToList();
        }
    }

    /// <summary>Shows a term's translation in the Text on the same object, again whenever the language changes.</summary>
    public class Localize : MonoBehaviour
    {
        /// <summary>The translation found by the last localization: null, as no term has one here.</summary>
        public static string MainTranslation;

        private string term = "";

        public string Term
        {
            get { return term; }
            set
            {
                term = value ?? "";
                OnLocalize();
            }
        }

        public void OnLocalize()
        {
            Text text = GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(term))
            {
                text.text = term;
            }
        }

        private void OnEnable()
        {
            LocalizationManager.OnLocalizeEvent += OnLocalize;
        }

        private void OnDisable()
        {
            LocalizationManager.OnLocalizeEvent -= OnLocalize;
        }
    }

    /// <summary>A set of terms and languages; the stand-in keeps its data in LocalizationManager.</summary>
    public class LanguageSourceData
    {
    }
}
