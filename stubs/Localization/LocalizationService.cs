// Plain stand-in for the project's localization package (LocalizationService): not the real
// product. It only keeps the current language and logs a change; no texts are translated.
using UnityEngine;

public class LocalizationService
{
    static LocalizationService instance;
    public static LocalizationService Instance { get { return instance ?? (instance = new LocalizationService()); } }

    string localization = "English";

    public string Localization
    {
        get { return localization; }
        set
        {
            if (localization == value) return;
            localization = value;
            Debug.Log("LocalizationService: language set to " + value);
        }
    }
}
