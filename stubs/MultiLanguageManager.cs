// Small working replacement for the localisation package's MultiLanguageManager: the current
// language is the one saved under the PlayerPrefs key "Language" (the key the intro checks), else English.
using UnityEngine;

public static class MultiLanguageManager
{
    public static SystemLanguage GetCurrentLanguage() =>
        System.Enum.TryParse(PlayerPrefs.GetString("Language", "English"), out SystemLanguage language) ? language : SystemLanguage.English;
}
