/*
 * Runs the rate-this-app popup. Show resets the labels, the stars and the hidden action button,
 * then opens the window. A star tap colours the stars up to that one and restarts a one-second
 * coroutine. When the wait ends, the stars lock, the subtitle fades and the stars rise; two
 * seconds later the rating is saved with the app version and posted to analytics. The title,
 * subtitle and button then return as a store prompt for five stars or a feedback prompt otherwise,
 * and each action passes through the parental gate.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using System.Collections;
using UnityEngine.UI;
using ZenraNia;

public class RateThisApp : PopupUIManagerWindowBase
{
	// ------------------------------------------------------------------------
	// Inspector variables --
	public CanvasGroup rateThisAppCanvasGroup;
	public Text titleLabel;
	public Text subtitleLabel;

	[Space (20)]
	[Header ("--- Stars References ---")]
	public RectTransform starsGroup;
	public Image[] starsImages;
	public Button[] starsButtons;

	[Space (20)]
	[Header ("--- Translations ---")]
	public LocalizedTextCollection rateGameTitleText;
	public LocalizedTextCollection rateGameSubtitleText;
	public LocalizedTextCollection rateOnStoreTitleText;
	public LocalizedTextCollection rateOnAppStoreSubtitleText;
	public LocalizedTextCollection rateOnGooglePlaySubtitleText;
	public LocalizedTextCollection feedbackTitleText;
	public LocalizedTextCollection feedbackSubtitleText;
	public LocalizedTextCollection rateButtonText;
	public LocalizedTextCollection feedbackButtonText;

	[Space (20)]
	[Header ("--- Button ---")]
	public CanvasGroup buttonGroup;
	public Button button;
	public Text buttonLabel;

	// ------------------------------------------------------------------------
	// Private variables --
	private Coroutine afterValidatingStars;

	private Color greyStarColor = new Color(0.87f, 0.87f, 0.89f);
	private Color yellowStarColor = new Color(1f, 0.88f, 0.157f);
	/// <summary>
	/// One cached instance is reused by every run of AfterTapOnStars for its first wait.
	/// </summary>
	private WaitForSeconds timeToValidateStars = new WaitForSeconds(1f);
	private int rating; // between 0 and 5
	/// <summary>
	/// This is the resting Y of the stars group, captured in Awake so Show can put the group back
	/// after AfterTapOnStars moves it to 10.
	/// </summary>
	private float starsGroupY;

	// ------------------------------------------------------------------------
	// Public methods --
	public void Show ()
	{
		titleLabel.text = rateGameTitleText.localizedText;
		subtitleLabel.text = rateGameSubtitleText.localizedText;
		// A rating cut short leaves its tweens, faded labels and raised stars group behind.
		titleLabel.DOKill (); subtitleLabel.DOKill (); starsGroup.DOKill ();
		titleLabel.color = new Color (titleLabel.color.r, titleLabel.color.g, titleLabel.color.b, 1);
		subtitleLabel.color = new Color (subtitleLabel.color.r, subtitleLabel.color.g, subtitleLabel.color.b, 1);
		starsGroup.localPosition = new Vector3 (starsGroup.localPosition.x, starsGroupY, starsGroup.localPosition.z);
		// Every star goes back to grey and tappable; this loop indexes starsButtons by the length
		// of starsImages, so the two arrays must match.
		for (int i = 0; i < starsImages.Length; i++) { starsImages[i].DOKill (); starsImages[i].color = greyStarColor; starsButtons[i].interactable = true; }
		// This drops the store or feedback listener that ChangeLabelText added on an earlier run,
		// so the button never carries both.
		button.onClick.RemoveAllListeners ();
		// The button stays invisible and ignores clicks until ChangeLabelText fades it in and
		// enables it.
		buttonGroup.alpha = 0;
		buttonGroup.interactable = false;
		buttonGroup.blocksRaycasts = false;
		Show (true);
	}

	void Awake ()
	{
		starsGroupY = starsGroup.localPosition.y;
	}

	// ------------------------------------------------------------------------
	// Inspector (buttons callbacks) --
	public void OnCloseButtonTap ()
	{
		// Check if tap is allowed
		if (!isTapAllowed) { return; }
		// The flag is cleared at once, so any later tap returns early.
		isTapAllowed = false;

		// Analytics
		GameManager.instance.analyticsKit.Post ("RateThisAppPopup_CloseButton");

		// Close
		GameManager.instance.soundKit.PlayClip (UIController.instance.closeWindowClip, SoundKitChannel.SFX_CHANNEL);
		Close (false);
	}

	/// <summary>
	/// numStar is the number of stars to light. For example, with 3, stars 0, 1 and 2 turn yellow,
	/// the rest turn grey, and rating becomes 3.
	/// </summary>
	public void OnStarButtonTap (int numStar)
	{
		// Stopping the pending coroutine restarts the one-second wait, so only the last tap made
		// within that second gets validated.
		if (afterValidatingStars != null) { StopCoroutine (afterValidatingStars); }
		for (int i = 0; i < starsImages.Length; i++)
		{
			if (numStar > i) { starsImages[i].color = yellowStarColor; }
			else { starsImages[i].color = greyStarColor; }
		}
		rating = numStar;
		GameManager.instance.soundKit.PlayClip (UIController.instance.genericButton);
		afterValidatingStars = StartCoroutine (AfterTapOnStars ());
	}

	// ------------------------------------------------------------------------
	// Corutines --
	IEnumerator AfterTapOnStars ()
	{
		// Wait before validating stars
		yield return timeToValidateStars;

		// Stars
		for (int i = 0; i < starsButtons.Length; i++) { starsButtons[i].interactable = false; }
		// The subtitle fades out while its text is still the rating prompt; ChangeLabelText
		// replaces the text and fades it back in.
		subtitleLabel.DOFade (0, 0.4f);

		// Move stars group
		starsGroup.DOLocalMoveY (10, .4f);

		// After disappear
		yield return new WaitForSeconds (2f);
		// ShowStartPopup compares this stored value with the running version, so this popup is
		// replaced by more apps until the version changes.
		PlayerPrefs.SetString ("LastRateVersion", Application.version);
		GameManager.instance.analyticsKit.Post ("RateThisAppPopup_RateButton", new System.Collections.Generic.Dictionary<string, object> {{ "Rating", rating }});
		ShowRateOrFeedbackButton ();
	}

	void ShowRateOrFeedbackButton ()
	{
		for (int i = 0; i < starsImages.Length; i++)
		{
			// The delay counts down from the last star. With five images, star 0 waits 0.25 s and
			// star 4 waits 0.05 s, so the row fades from right to left.
			int time = starsImages.Length - i;
			starsImages[i].DOFade (0, 0.2f).SetDelay (time * 0.05f);
		}
		// The text changes only after the title is fully transparent.
		titleLabel.DOFade (0, 0.4f).OnComplete (ChangeLabelText);
	}

	void ChangeLabelText ()
	{
		// Change title & subtitle & button
		if (rating == 5)
		{
			// Platforms other than Android get the same subtitle as iPhone.
			switch (Application.platform)
			{
			case RuntimePlatform.Android : subtitleLabel.text = rateOnGooglePlaySubtitleText.localizedText;
				break;
			case RuntimePlatform.IPhonePlayer : subtitleLabel.text = rateOnAppStoreSubtitleText.localizedText;
				break;
			default : subtitleLabel.text = rateOnAppStoreSubtitleText.localizedText;
				break;
			}
			button.onClick.AddListener (ShowParentalGateForStore);
			titleLabel.text = rateOnStoreTitleText.localizedText;
			buttonLabel.text = rateButtonText.localizedText;
		}
		else
		{
			// Any rating other than exactly 5 takes the feedback path, with its own listener,
			// title, subtitle and button text.
			button.onClick.AddListener (ShowParentalGateForFeedback);
			titleLabel.text = feedbackTitleText.localizedText;
			subtitleLabel.text = feedbackSubtitleText.localizedText;
			buttonLabel.text = feedbackButtonText.localizedText;
		}

		titleLabel.DOFade (1, 0.4f);
		subtitleLabel.DOFade (1, 0.4f).SetDelay (0.1f);
		// Clicks are enabled only once the button has fully faded in.
		buttonGroup.DOFade (1, 0.4f).SetDelay (0.2f).OnComplete (() => {
			buttonGroup.interactable = true;
			buttonGroup.blocksRaycasts = true;
		});
	}

	// ------------------------------------------------------------------------
	// After ParentalGate --
	void ShowParentalGateForStore ()
	{
		// SendToStoreAfterParentalGate is handed to the gate as its callback.
		UIController.instance.parentalGate.Show ("RateApp_5_Stars", SendToStoreAfterParentalGate);
	}

	void SendToStoreAfterParentalGate ()
	{
		// Button
		buttonGroup.interactable = true;
		buttonGroup.blocksRaycasts = true;
		// After this, the button has no store listener until a later run of ChangeLabelText adds
		// one again.
		button.onClick.RemoveListener (ShowParentalGateForStore);

		switch (Application.platform)
		{
		case RuntimePlatform.Android:
			// Android opens the market scheme with the app ID; every other platform opens the
			// iTunes store page with the same ID.
			Application.OpenURL ("market://details?id=" + GameManager.instance.appDefinition.appID);
			break;
		case RuntimePlatform.IPhonePlayer:
			Application.OpenURL ("https://itunes.apple.com/app/apple-store/id" + GameManager.instance.appDefinition.appID);
			break;
		default:
			Application.OpenURL ("https://itunes.apple.com/app/apple-store/id" + GameManager.instance.appDefinition.appID);
			break;
		}


	}

	void ShowParentalGateForFeedback ()
	{
		UIController.instance.parentalGate.Show ("RateApp_SendFeedback", SendFeedbackAfterParentalGate);
	}

	void SendFeedbackAfterParentalGate ()
	{
		// Button
		buttonGroup.interactable = true;
		buttonGroup.blocksRaycasts = true;

		// Open URL
		string helpWord = "help";
		// The help page path is localized: it stays as the default word unless the language is
		// Spanish or Portuguese.
		if (GameManager.instance.languageKit.GetLanguage () == SupportedLanguage.Spanish) { helpWord = "ayuda"; }
		else if (GameManager.instance.languageKit.GetLanguage () == SupportedLanguage.Portuguese) { helpWord = "ajuda"; }
		Application.OpenURL ("https://www.calvilio.com/" + helpWord + "/");
	}

}
