using UnityEngine;
using UnityEngine.UI;
using ZenraNia;

/// <summary>
/// Scene test.
/// This is just a demo code for you to understand the workflow.
/// Next, you need to build your own game scene,
/// include game objects/TextMeshes/UIElements... or scripts for your own needs.
/// </summary>
public class SceneTest : MonoBehaviour {

	public UnityStandardAssets.ImageEffects.BlurOptimized sceneCamera;

	public GameObject playButton;
	public GameObject homeButton;
	public GameObject parentalControlButton;
	public GameObject output;
	public GameObject buttonsGroup;
	public Text outputText;

	//Method attached to the play button "onTap" event
	//method is declared "public" to be accessible via the inspector
	public void OnTapOnPlayButton ()
	{
		GameManager.instance.SetGameState (GameState.Playing);
	}

	//Method attached to the parental control button "onTap" event
	//method is declared "public" to be accessible via the inspector
	public void OnTapOnParentalControlButton ()
	{
		// The parental control window is passed as the gate's callback rather than shown directly,
		// so it opens only through the gate.
		UIController.instance.parentalGate.Show ("ParentalControl", UIController.instance.parentalControl.Show);
	}

	//Method attached to the home button "onTap" event
	//method is declared "public" to be accessible via the inspector
	public void OnTapOnHomeButton ()
	{
		GameManager.instance.SetGameState (GameState.GameTitle);
	}

	public void OnTapOnPurchaseButton ()
	{
		GameManager.instance.storeKit.BuyProductID (GameManager.instance.appDefinition.inAppId);
	}

	public void OnTapRateButton ()
	{
		UIController.instance.rateThisApp.Show ();
	}

	public void OnTapFullScreenAdButton ()
	{
		UIController.instance.fullScreenPopup.Show ();
	}

	public void OnTapInfoButton ()
	{
		UIController.instance.infoTextWindow.Show ("Info Window", "Info Text", null, null, null, null);
	}

	private void OnGameStateChanged ()
	{
		switch (GameManager.instance.gameState) {
		// Intro and Paused leave every object's active state as it was.
		case GameState.Intro:
			break;
		case GameState.Paused:
			break;
		//Open the game title state
		case GameState.GameTitle:
			playButton.SetActive (true);
			homeButton.SetActive (false);
			parentalControlButton.SetActive (true);
			output.SetActive (false);
			buttonsGroup.SetActive (false);
			break;
		//Open the playing state
		case GameState.Playing:
			playButton.SetActive (false);
			homeButton.SetActive (true);
			parentalControlButton.SetActive (false);
			output.SetActive (true);
			buttonsGroup.SetActive (true);
			break;
		}
	}

	private void OnMusicPreferenceChanged (bool isMusicOn)
	{
		outputText.text = "Music Preference Changed, now is " + isMusicOn.ToString ();
	}

	private void OnSoundPreferenceChanged (bool isMusicOn)
	{
		outputText.text = "Sound Preference Changed, now is " + isMusicOn.ToString ();
	}

	private void OnLanguagePreferenceChanged (SupportedLanguage language)
	{
		outputText.text = "Language Preference Changed, now is " + language.ToString ();
	}

	private void OnPurchaseSuccess ()
	{
		outputText.text = "Purchase Success";
	}


	// Use this for initialization
	void Start ()
	{
		UIController.instance.AddCameraBlur (sceneCamera);

		// Subscribed in Start, so these singletons must already exist before this scene's first
		// frame.
		GameManager.instance.gameStateChanged += OnGameStateChanged;
		GameManager.instance.soundKit.onMusicPreferenceChanged += OnMusicPreferenceChanged;
		GameManager.instance.soundKit.onSoundPreferenceChanged += OnSoundPreferenceChanged;
		GameManager.instance.languageKit.onLanguagePreferenceChanged += OnLanguagePreferenceChanged;
		GameManager.instance.storeKit.onStorePurchaseSuccess += OnPurchaseSuccess;

		// Shows the full-version flag at start; any later music, sound, language or purchase event
		// overwrites this text.
		outputText.text = "Is Full Version : " + GameManager.instance.appDefinition.isFullVersion;

		// Run once by hand so the title or play layout matches the current state, since the
		// subscription above only reacts to later changes.
		OnGameStateChanged ();
	}

	// The kits outlive this scene, so its handlers go with it.
	void OnDestroy ()
	{
		GameManager.instance.gameStateChanged -= OnGameStateChanged;
		GameManager.instance.soundKit.onMusicPreferenceChanged -= OnMusicPreferenceChanged;
		GameManager.instance.soundKit.onSoundPreferenceChanged -= OnSoundPreferenceChanged;
		GameManager.instance.languageKit.onLanguagePreferenceChanged -= OnLanguagePreferenceChanged;
		GameManager.instance.storeKit.onStorePurchaseSuccess -= OnPurchaseSuccess;
	}
}
