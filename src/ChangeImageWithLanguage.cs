/*
 * Shows the sprite that matches the current language. It sets the sprite once at Start and again
 * each time the language kit raises its change event, and it unsubscribes on destroy. The sprite
 * goes to an attached SpriteRenderer if there is one, and otherwise to a UI Image.
 */
using UnityEngine;
using UnityEngine.UI;
using ZenraNia;

public class ChangeImageWithLanguage : MonoBehaviour
{
	public Sprite englishSprite;
	public Sprite spanishSprite;
	public Sprite portugueseSprite;

	private SpriteRenderer spriteRenderer;
	private Image image;

	void Start ()
	{
		spriteRenderer = GetComponent<SpriteRenderer> ();
		image = GetComponent<Image> ();

		OnLanguagePreferenceChanged (GameManager.instance.languageKit.GetLanguage ());
		GameManager.instance.languageKit.onLanguagePreferenceChanged += OnLanguagePreferenceChanged;
	}

	void OnDestroy ()
	{
		GameManager.instance.languageKit.onLanguagePreferenceChanged -= OnLanguagePreferenceChanged;
	}

	void OnLanguagePreferenceChanged (SupportedLanguage chosenLanguage)
	{
		// A language other than these three falls through the switch and leaves the current sprite
		// in place.
		switch (chosenLanguage)
		{
		case SupportedLanguage.English:
			if (spriteRenderer != null) { spriteRenderer.sprite = englishSprite; }
			else { image.sprite = englishSprite; }
			break;
		case SupportedLanguage.Spanish:
			if (spriteRenderer != null) { spriteRenderer.sprite = spanishSprite; }
			else { image.sprite = spanishSprite; }
			break;
		case SupportedLanguage.Portuguese:
			if (spriteRenderer != null) { spriteRenderer.sprite = portugueseSprite; }
			else { image.sprite = portugueseSprite; }
			break;
		}
		// This makes the UI Image match the new sprite's pixel dimensions; a SpriteRenderer needs
		// no resize.
		if (image != null) { image.SetNativeSize (); }
	}
}
