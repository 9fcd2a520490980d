namespace ZenraNia
{
	using UnityEngine;
	using System;

	public enum SupportedLanguage { English, Spanish, Portuguese };

	/// <summary>
	/// The language the texts and images are shown in, kept in PlayerPrefs; English until another
	/// one is chosen.
	/// </summary>
	public class LanguageKit : MonoBehaviour
	{
		////////////////////////////////
		// KIT SETTINGS
		////////////////////////////////

		public event Action<SupportedLanguage> onLanguagePreferenceChanged;

		////////////////////////////////
		// CODE
		////////////////////////////////

		private const string languageKey = "LanguageKit_Language";

		public SupportedLanguage GetLanguage () {
			switch (PlayerPrefs.GetString(languageKey)) {
				case "Spanish":
					return SupportedLanguage.Spanish;
				case "Portuguese":
					return SupportedLanguage.Portuguese;
				default:
					return SupportedLanguage.English;
			}
		}

		// English → Spanish → Portuguese → English.
		public void ToggleLanguage () {
			SupportedLanguage language;

			switch (GetLanguage()) {
				case SupportedLanguage.English:
					language = SupportedLanguage.Spanish;
					break;
				case SupportedLanguage.Spanish:
					language = SupportedLanguage.Portuguese;
					break;
				default:
					language = SupportedLanguage.English;
					break;
			}

			PlayerPrefs.SetString(languageKey, language.ToString());

			if (onLanguagePreferenceChanged != null)
				onLanguagePreferenceChanged(language);
		}
	}
}
