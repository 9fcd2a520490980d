/*
 * Asset holding one text per supported language; localizedText returns the entry for the current
 * language with each "<n>" turned into a line break.
 */
using UnityEngine;
using ZenraNia;

[CreateAssetMenu (fileName = "NewLocalizedText.asset", menuName = "Create Localized Text")]
public class LocalizedTextCollection : ScriptableObject {
    public LocalizationText[] localizations;

    public string localizedText {
        get {
            for (var i = 0; i < localizations.Length; i++) {
                if (localizations [i].language == GameManager.instance.languageKit.GetLanguage())
                    return localizations[i].text.Replace("<n>", "\n");
            }

            // With no match, the first entry is returned without that replacement; an empty array
            // throws here.
            Debug.Log("<color=yellow>Localized Text Not Found</color>");
            return localizations[0].text;
        }

        private set {}
    }

    [System.Serializable]
    public class LocalizationText {
        public SupportedLanguage language;
        public string text;
    }
}
