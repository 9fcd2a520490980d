/*
 * Keeps a UI Text filled with the localized string from its LocalizedTextCollection. The text is
 * refreshed on enable, at Start and on each language change while the component is enabled. The
 * event subscription follows OnEnable and OnDisable, but unsubscribing is skipped once the
 * application is quitting.
 */
using UnityEngine;
using UnityEngine.UI;
using ZenraNia;

public class ChangeTextWithLanguage : MonoBehaviour
{
	public LocalizedTextCollection localizedTextCollection;

	private Text uiText;
	private bool isQuitting;

	void OnEnable ()
	{
		if (uiText == null) { uiText = GetComponent<Text> (); }
		GameManager.instance.languageKit.onLanguagePreferenceChanged += OnLanguagePreferenceChanged;
		OnLanguagePreferenceChanged (GameManager.instance.languageKit.GetLanguage ());
	}

	void OnDisable ()
	{
		if (isQuitting) { return; }
		GameManager.instance.languageKit.onLanguagePreferenceChanged -= OnLanguagePreferenceChanged;
	}

	void Start ()
	{
		OnLanguagePreferenceChanged (GameManager.instance.languageKit.GetLanguage ());
	}

	void OnApplicationQuit ()
	{
		isQuitting = true;
	}

	public void OnLanguagePreferenceChanged (SupportedLanguage languagePref)
	{
		if (localizedTextCollection != null) { uiText.text = localizedTextCollection.localizedText; }
	}
}
