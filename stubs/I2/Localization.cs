// Stand-in for the I2 Localization asset (I2.Loc): current language, term translations and the Localize component.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public delegate void OnLocalizeCallback();

    /// <summary>No language data ships with the scripts: a term is its own translation unless one was added with AddTranslation.</summary>
    public static class LocalizationManager
    {
        private static readonly List<string> languages = new List<string> { "English", "Russian" };
        private static readonly Dictionary<(string language, string term), string> translations = new Dictionary<(string, string), string>();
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

        /// <summary>Language data for the stand-in: the text of a term in a language.</summary>
        public static void AddTranslation(string language, string term, string text)
        {
            if (!languages.Contains(language))
            {
                languages.Add(language);
            }
            translations[(language, term)] = text;
        }

        internal static bool TryGetTranslation(string term, out string translation)
        {
            translation = null;
            return term != null && translations.TryGetValue((currentLanguage, term), out translation);
        }

        /// <summary>The term's text in the current language, else the term itself.</summary>
        public static string GetTranslation(string Term)
        {
            return TryGetTranslation(Term, out string translation) ? translation : Term;
        }

        public static List<string> GetAllLanguages()
        {
            return languages.ToList();
        }
    }

    /// <summary>Shows a term's translation in the Text on the same object, again whenever the language changes.</summary>
    public class Localize : MonoBehaviour
    {
        /// <summary>The translation found by the last localization, or null when the term had none.</summary>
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
            MainTranslation = LocalizationManager.TryGetTranslation(term, out string translation) ? translation : null;
            Text text = GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(term))
            {
                text.text = LocalizationManager.GetTranslation(term);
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
