/*
 * Keeps the I2 Localization language in step with a dropdown and stores the choice in a JSON file
 * between runs. On start the saved language is loaded, or on first run taken from the system UI
 * culture. The dropdown is set to match before its listener is attached, so setting it does not
 * run OnPeek. Each later pick sets the language directly, and on destroy the current language is
 * written back to the file.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Globalization;

public class LanguageSetings : MonoBehaviour
{
    [SerializeField] private Dropdown dropdownLanguage;

    /// <summary>
    /// Dropdown indices map straight onto this array, so the dropdown's options must be listed in
    /// the same order.
    /// </summary>
    private readonly string[] LANGUAGES = new string[] { "Russian", "English" };
    private const string LANG_SETTINGS_NAME = "langSettings.json";

    [System.Serializable]
    public class LangClass
    {
        public string lang;
    }

    void Start()
    {
        LoadLanguage();
        AddListeners();
    }

    #region Listeners

    private void AddListeners()
    {
        dropdownLanguage.onValueChanged.AddListener(OnPeek);
    }
    private void RemoveListeners()
    {
        dropdownLanguage.onValueChanged.RemoveListener(OnPeek);
    }

    #endregion


    private void OnPeek(int value)
    {
        LocalizationManager.CurrentLanguage = LANGUAGES[value];
    }

    private int GetIndexByName(string lang)
    {
        for (int i = 0; i < LANGUAGES.Length; i++)
        {
            if (LANGUAGES[i] == lang)
                return i;
        }
        // -1 marks a name not in LANGUAGES, such as a saved value that no longer matches.
        return -1;
    }

    private void LoadLanguage()
    {
        var obj = Saver.Saver.LoadSingle<LangClass>(LANG_SETTINGS_NAME, false);

        if(obj == null)
        {
            // если первый запуск, то берем язык юзера и сохраняем
            PutUserLanguage();
            dropdownLanguage.value = GetIndexByName(LocalizationManager.CurrentLanguage);
        }
        else
        {
            var langInd = GetIndexByName(obj.lang);
            if(langInd != -1)
            {
                dropdownLanguage.value = langInd;
                LocalizationManager.CurrentLanguage = LANGUAGES[langInd];
            }
            else
            {
                // Вызван при изменении названий лок хранимого объекта
                // устанавливаем язык по дефолту
                dropdownLanguage.value = 1;
                LocalizationManager.CurrentLanguage = LANGUAGES[1];
            }
        }
    }

    private void SaveLanguage()
    {
        var obj = new LangClass() { lang = LocalizationManager.CurrentLanguage };
        // Saves whatever language is current, whether it came from the dropdown, the saved file or
        // the system culture.
        Saver.Saver.SaveSingle<LangClass>(LANG_SETTINGS_NAME, obj);
    }

    public void PutUserLanguage()
    {
        CultureInfo ci = CultureInfo.InstalledUICulture;
        Debug.Log("CultureInfo - " + ci.Name);

        // Если язык ПК русский
        if (ci.Name == "ru-RU")
            LocalizationManager.CurrentLanguage = LANGUAGES[0];
        
        //  Все остальное
        else
            LocalizationManager.CurrentLanguage = LANGUAGES[1];
    }

    private void OnDestroy()
    {
        RemoveListeners();
        SaveLanguage();
    }
}
