/*
 * Settings window for parents: sound and music switches with animated knobs, a language toggle, a
 * store rating link, support, newsletter and social links, and purchase restore. Show syncs both
 * knobs to the stored preferences before opening. Each tap handler returns early unless the base
 * class allows taps; Show allows them and Close clears the flag, so taps during the closing fade
 * are ignored. Most handlers play a click, post an analytics event, then act.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ZenraNia;

public class ParentalControl : PopupUIManagerWindowBase
{
	[Header("Canvas Group")]
	public CanvasGroup             parentalControlCanvasGroup;

	[Header("Sound Knob")]
	public Image                   soundPreferenceBackground;
	public RectTransform           soundPreferenceKnob;

	[Header("Music Knob")]
	public Image                   musicPreferenceBackground;
	public RectTransform           musicPreferenceKnob;

	/// <summary>
	/// Green at full opacity for on, white at about 20% alpha for off.
	/// </summary>
	Color activeKnobColor = new Color(103/255f,229/255f,69/255f,1);
	Color inactiveKnobColor = new Color(1,1,1,0.196f);

	public void Show()
	{
		SetKnob(soundPreferenceBackground,soundPreferenceKnob,GameManager.instance.soundKit.GetSoundPreference());
		SetKnob(musicPreferenceBackground,musicPreferenceKnob,GameManager.instance.soundKit.GetMusicPreference());

		Show(playSound:true);
	}

	public void OnTapCloseButton()
	{
		Close(playSound:true);
	}

	public void OnTapLanguageButton()
	{
		if(!isTapAllowed) return;

		GameManager.instance.soundKit.PlayClip(UIController.instance.genericButton,SoundKitChannel.SFX_CHANNEL);
		GameManager.instance.analyticsKit.Post("ParentalControl_LanguageButton");
		// Only the preference is toggled here; this window does not rewrite any of its own text.
		GameManager.instance.languageKit.ToggleLanguage();
	}

	public void OnTapRateButton()
	{
		if(!isTapAllowed) return;
		GameManager.instance.analyticsKit.Post("ParentalControl_RateButton");
		
		GameManager.instance.soundKit.PlayClip(UIController.instance.genericButton,SoundKitChannel.SFX_CHANNEL);
		// Only iOS and Android open a store page; other platforms still click and post the event
		// but open nothing.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Application.OpenURL("https://itunes.apple.com/app/apple-store/id" + GameManager.instance.appDefinition.appID);
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			Application.OpenURL("market://details?id=" + GameManager.instance.appDefinition.appID);
		}
	}

	public void OnContactButtonTap()
	{
		if(!isTapAllowed) return;
		GameManager.instance.soundKit.PlayClip(UIController.instance.genericButton,SoundKitChannel.SFX_CHANNEL);
		GameManager.instance.analyticsKit.Post("ParentalControl_ContactButton");
		// Plays the open-window clip after the click, as the external page is about to open.
		GameManager.instance.soundKit.PlayClip(UIController.instance.openWindowClip,SoundKitChannel.SFX_CHANNEL);
		
		// Stays empty for English and any other language, giving the support page without a
		// language parameter.
		string languageString = string.Empty;
		if(GameManager.instance.languageKit.GetLanguage() == SupportedLanguage.Spanish)
		{
			languageString = "?lang=es";
		}
		else if(GameManager.instance.languageKit.GetLanguage() == SupportedLanguage.Portuguese)
		{
			languageString = "?lang=br";
		}

		Application.OpenURL("https://www.calvilio.com/support" + languageString);
	}

	public void OnNewsletterButtonTap()
	{
		if(!isTapAllowed) return;
		GameManager.instance.soundKit.PlayClip(UIController.instance.genericButton,SoundKitChannel.SFX_CHANNEL);
		GameManager.instance.analyticsKit.Post("ParentalControl_NewsletterButton");
		GameManager.instance.soundKit.PlayClip(UIController.instance.openWindowClip,SoundKitChannel.SFX_CHANNEL);
		Application.OpenURL("http://calvilio.com/newsletter");
	}

	public void OnTapSoundButton()
	{
		if(!isTapAllowed) return;
		GameManager.instance.analyticsKit.Post("ParentalControl_SoundButton");
		GameManager.instance.soundKit.ToggleSoundPreference();
		GameManager.instance.soundKit.PlayClip(UIController.instance.genericButton,SoundKitChannel.SFX_CHANNEL);
		// Reads the preference back after the toggle, so the knob shows the new state.
		SetKnob(soundPreferenceBackground,soundPreferenceKnob,GameManager.instance.soundKit.GetSoundPreference());
	}

	public void OnTapMusicButton()
	{
		if(!isTapAllowed) return;
		GameManager.instance.analyticsKit.Post("ParentalControl_MusicButton");
		GameManager.instance.soundKit.ToggleMusicPreference();
		GameManager.instance.soundKit.PlayClip(UIController.instance.genericButton,SoundKitChannel.SFX_CHANNEL);
		SetKnob(musicPreferenceBackground,musicPreferenceKnob,GameManager.instance.soundKit.GetMusicPreference());
	}

	public void OnTapFacebookButton()
	{
		if(!isTapAllowed) return;
		GameManager.instance.soundKit.PlayClip(UIController.instance.genericButton,SoundKitChannel.SFX_CHANNEL);
		GameManager.instance.analyticsKit.Post("ParentalControl_Facebook");
		// The app deep link is tried first; the web profile also opens when no more than one
		// second of level time has passed between the two calls.
		float startTime = Time.timeSinceLevelLoad;
		Application.OpenURL("fb://profile/123456789012345");
		
		if (Time.timeSinceLevelLoad - startTime <= 1)
		{
			Application.OpenURL("http://www.facebook.com/123456789012345");
		}
	}

	public void OnTapTwitterButton()
	{
		if(!isTapAllowed) return;
		GameManager.instance.soundKit.PlayClip(UIController.instance.genericButton,SoundKitChannel.SFX_CHANNEL);
		GameManager.instance.analyticsKit.Post("ParentalControl_Twitter");
		Application.OpenURL("https://twitter.com/calvilio");
	}

	public void OnTapYoutubeButton()
	{
		if(!isTapAllowed) return;
		GameManager.instance.soundKit.PlayClip(UIController.instance.genericButton,SoundKitChannel.SFX_CHANNEL);
		GameManager.instance.analyticsKit.Post("ParentalControl_Youtube");
		Application.OpenURL("https://www.youtube.com/user/CalviLio");
	}

	public void OnTapRestoreButton()
	{
		if(!isTapAllowed) return;
		GameManager.instance.soundKit.PlayClip(UIController.instance.genericButton,SoundKitChannel.SFX_CHANNEL);
		GameManager.instance.analyticsKit.Post("ParentalControl_RestoreButton");
		// Restoring is left entirely to the store kit; this window shows no result.
		GameManager.instance.storeKit.RestorePurchases();
	}

	private void SetKnob(Image background, RectTransform knob, bool isActive)
	{
		// Kills running tweens on both parts so rapid toggles don't leave two colour or move
		// tweens fighting.
		background.DOKill(false);
		knob.DOKill(false);

		if(isActive)
		{
			// Fades the colour over 0.3s and slides the knob to x=+25 when on or -25 when off,
			// with an OutBack overshoot.
			background.DOColor(activeKnobColor,0.3f);
			knob.DOLocalMoveX(25f , 0.3f).SetEase(Ease.OutBack);
		}
		else
		{
			background.DOColor(inactiveKnobColor,0.3f);
			knob.DOLocalMoveX(-25f , 0.3f).SetEase(Ease.OutBack);
		}
	}
}
