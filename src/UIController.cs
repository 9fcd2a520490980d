/*
 * Coordinates the shared popup layer as a singleton. Popups report when they show and close, and
 * it tracks one front popup, a stack of hidden ones, a dimmed background and a reference count
 * that turns camera blur on and off. Opening a second popup hides the current one and pushes it
 * onto the stack. Closing restores the most recently hidden popup unless told to close them all.
 * Awake chooses portrait or landscape variants of three popups, Start hides every popup and
 * listens for game-state changes, and the first title state starts a timed sequence that lifts the
 * curtain and picks a start popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using UnityStandardAssets.ImageEffects;
using UnityEngine.UI;

public class UIController : Singleton<UIController>
{
	// ------------------------------------------------------------------------
	// Inspector variables --
	[Header ("--- CalviLio Curtain ---")]
	public CalviLioCurtain curtain;

	[Space (20)]
	[Header ("--- User Interface Audio ---")]
	public AudioClip openWindowClip;
	public AudioClip closeWindowClip;
	public AudioClip parentalGateRightButtonClip;
	public AudioClip parentalGateWrongButtonClip;
	public AudioClip parentalGateSuccessClip;
	public AudioClip genericButton;

	[Space (20)]
	[Header ("--- Components ---")]
	public Image background;
	[Space (10)]
	public GameObject moreAppsButton;
	public ParentalGate parentalGate;
	public RateThisApp rateThisApp;
	public InfoWindow infoTextWindow;
	public LoadingWindow loadingWindow;

	[Space (20)]
	public bool debugUIController;

	// ------------------------------------------------------------------------
	// Public properties --
	public MoreAppsPopup moreAppsPopup { get; private set; }
	public ParentalControl parentalControl { get; private set; }
	public FullScreenPopup fullScreenPopup { get; private set; }
	/// <summary>
	/// This is the popup currently in front, or null when none is open.
	/// </summary>
	public PopupUIManagerWindowBase actualPopup { get; private set; }

	// ------------------------------------------------------------------------
	// Private variables --
	private List<BlurOptimized> camerasBlur;
	/// <summary>
	/// Popups hidden by a newer one, oldest first; OnPopupClosed restores them from the end.
	/// </summary>
	private List<PopupUIManagerWindowBase> popupsInStandBy;
	/// <summary>
	/// A copy of the stand-by popups, taken before popupsInStandBy is cleared and each one is
	/// closed.
	/// </summary>
	private List<PopupUIManagerWindowBase> popupsToClose;
	[SerializeField] MoreAppsPopup moreAppsPopupPortrait;
	[SerializeField] MoreAppsPopup moreAppsPopupLandscape;
	[SerializeField] ParentalControl parentalControlPortrait;
	[SerializeField] ParentalControl parentalControlLandscape;
	[SerializeField] FullScreenPopup fullScreenPopupPortrait;
	[SerializeField] FullScreenPopup fullScreenPopupLandscape;
	private Tween backgroundTweener;
	/// <summary>
	/// The number of outstanding ShowBlur calls; blur is on while this is above zero.
	/// </summary>
	private int showingBlurCount;
	private bool isShowingGameTitleForFirstTime = true;

	// ------------------------------------------------------------------------
	// Public methods --
	public void OnPopupShowed (PopupUIManagerWindowBase popup)
	{
		if (debugUIController) { Debug.Log ("<color=green>UIController Event - Popup Showed : " + popup + "</color>"); }
		// For example, opening B while A is shown pushes A to stand-by and hides it, and the blur
		// count rises again, so each stacked popup adds one blur request.
		if (actualPopup != null)
		{
			// Reporting the popup that is already in front changes nothing.
			if (popup != actualPopup)
			{
				popupsInStandBy.Add (actualPopup);
				actualPopup.Hide (0);
				ShowBlur ();
			}
		}
		else
		{
			ShowBackground ();
			ShowBlur ();
		}
		actualPopup = popup;
	}

	public void OnPopupClosed (PopupUIManagerWindowBase popup, bool closeOthers = false)
	{
		if (debugUIController) { Debug.Log ("<color=green>UIController Event - Popup Closed " + popup + "</color>"); }
		actualPopup = null;
		// A normal close brings back the most recently hidden popup. With closeOthers, every
		// stand-by popup is also closed and the background fades. When nothing is waiting, the
		// background just fades.
		if (popupsInStandBy.Count > 0 && !closeOthers)
		{
			actualPopup = popupsInStandBy[popupsInStandBy.Count-1];
			actualPopup.UnHide (0);
			popupsInStandBy.Remove (actualPopup);
		}
		else if (closeOthers)
		{
			popupsToClose.Clear ();
			for (int i = 0; i < popupsInStandBy.Count; i++) { if (debugUIController) { Debug.Log (popupsInStandBy[i].gameObject.name); } popupsToClose.Add (popupsInStandBy[i]); }
			popupsInStandBy.Clear ();
			// The loop closes from the copied list because popupsInStandBy has already been
			// emptied.
			for (int i = 0; i < popupsToClose.Count; i++) { popupsToClose[i].Close (true); }
			HideBackground ();
		}
		else { HideBackground (); }

		// Every close path lowers the blur count by one.
		HideBlur ();
	}

	public void ShowBlur ()
	{
		// Only the step from 0 to 1 enables blur; with two popups stacked, the count is 2 and the
		// second call returns early.
		showingBlurCount++;
		if (showingBlurCount > 1) { return; }
		foreach (BlurOptimized b in camerasBlur) { b.enabled = true; }
	}

	public void HideBlur (bool forceHideBlur = false)
	{
		// Blur turns off when the count reaches zero or when forced, and the count is reset to 0,
		// so extra calls never leave it negative for a later ShowBlur.
		showingBlurCount--;
		if (showingBlurCount <= 0 || forceHideBlur)
		{
			foreach (BlurOptimized b in camerasBlur) { b.enabled = false; }
			showingBlurCount = 0;
		}
	}

	public void AddCameraBlur (BlurOptimized cameraBlur)
	{
		camerasBlur.Add (cameraBlur);
		// A camera added while blur is active starts out blurred, matching the others.
		cameraBlur.enabled = showingBlurCount > 0;
	}

	public void RemoveCameraBlur (BlurOptimized cameraBlur)
	{
		// The camera is disabled before removal so it is not left blurred once it is no longer
		// tracked.
		cameraBlur.enabled = false;
		camerasBlur.Remove (cameraBlur);
	}

	public void ShowMoreApps ()
	{
		moreAppsPopup.Show ();
	}

	// ------------------------------------------------------------------------
	// Show Start Popup --
	void ShowStartPopup ()
	{
		int sessions = PlayerPrefs.GetInt ("ApplicationSessions");
		int popupToShow = PlayerPrefs.GetInt ("LastPopupShowed");
		// sessions counts the earlier launches, so the first launch and odd counts show nothing.
		// At 2, 4 and 6, slots 0, 1 and 2 show rate or more apps, more apps, and full screen, and
		// then the slot wraps back to 0.
		if (sessions % 2 == 0 && sessions > 0)
		{
			if (popupToShow == 0)
			{
				// Slot 0 shows more apps instead of the rating popup when RateThisApp has already
				// stored this app version.
				if (PlayerPrefs.GetString ("LastRateVersion") == Application.version) { moreAppsPopup.Show (); }
				else { rateThisApp.Show (); }
			}
			else if (popupToShow == 1) { moreAppsPopup.Show (); }
			else if (popupToShow == 2) { fullScreenPopup.Show (); }
			popupToShow++;
			if (popupToShow > 2) { popupToShow = 0; PlayerPrefs.SetInt ("LastPopupShowed", 0); }
			else { PlayerPrefs.SetInt ("LastPopupShowed", popupToShow); }
		}
		// The count advances on every call, whether or not a popup was shown.
		sessions++;
		PlayerPrefs.SetInt ("ApplicationSessions", sessions);
	}

	// ------------------------------------------------------------------------
	// Internal logic --
	void ShowBackground ()
	{
		background.DOKill ();
		background.gameObject.SetActive (true);
		// DOKill runs first so that a pending hide cannot complete and deactivate the background
		// after it has been shown again; the fade then goes to half alpha.
		background.DOFade (0.5f, 0.3f).SetEase (Ease.OutQuad);
	}

	void HideBackground ()
	{
		background.DOKill ();
		// The background is deactivated only after the fade completes; a ShowBackground call in
		// between kills this tween, so the callback never runs.
		background.DOFade (0.0f, 0.3f).SetEase (Ease.OutQuad).OnComplete (() => {
			background.gameObject.SetActive (false);
		});
	}

	// ------------------------------------------------------------------------
	// Corutines --
	IEnumerator StartSequence ()
	{
		// Wait at first
		yield return new WaitForSeconds (1f);

		// Hide Curtain
		UIController.instance.curtain.HideWithDelay ();

		// Wait
		yield return new WaitForSeconds (2f);

		// Show start popup
		ShowStartPopup ();
	}

	// ------------------------------------------------------------------------
	// Event handlers --
	void OnGameStateChanged ()
	{
		// Get game state
		switch (GameManager.instance.gameState)
		{
		case GameState.Intro :
			// Intro and Playing force blur off and reset the count; Paused leaves it unchanged.
			HideBlur (true);
			break;
		case GameState.Paused :
			break;
		case GameState.GameTitle :
			// The title screen adds one blur request, and StartSequence runs only the first time
			// this state is entered.
			ShowBlur ();
			if (isShowingGameTitleForFirstTime)
			{
				isShowingGameTitleForFirstTime = false;
				StartCoroutine (StartSequence ());
			}
			break;
		case GameState.Playing :
			HideBlur (true);
			break;
		}
	}

	// ------------------------------------------------------------------------
	// Unity methods --
	void Awake ()
	{
		// The lists are created here, before any Start runs, so AddCameraBlur and popup events can
		// use them.
		popupsInStandBy = new List<PopupUIManagerWindowBase>();
		popupsToClose = new List<PopupUIManagerWindowBase>();
		camerasBlur = new List<BlurOptimized>();

		// Configure UI
		if (Screen.height > Screen.width)
		{
			// The layout is portrait when the screen is taller than wide; the unused orientation's
			// three popups are deactivated, and the public properties point at the chosen set.
			moreAppsPopup = moreAppsPopupPortrait;
			fullScreenPopup = fullScreenPopupPortrait;
			parentalControl = parentalControlPortrait;
			moreAppsPopupLandscape.gameObject.SetActive (false);
			fullScreenPopupLandscape.gameObject.SetActive (false);
			parentalControlLandscape.gameObject.SetActive (false);
		}
		else
		{
			moreAppsPopup = moreAppsPopupLandscape;
			fullScreenPopup = fullScreenPopupLandscape;
			parentalControl = parentalControlLandscape;
			moreAppsPopupPortrait.gameObject.SetActive (false);
			fullScreenPopupPortrait.gameObject.SetActive (false);
			parentalControlPortrait.gameObject.SetActive (false);
		}
	}

	void Start ()
	{
		// Hide popups
		moreAppsPopup.gameObject.SetActive (false);
		// Only the chosen orientation's popups are hidden here, because Awake has already
		// deactivated the others.
		parentalControl.gameObject.SetActive (false);
		parentalGate.gameObject.SetActive (false);
		rateThisApp.gameObject.SetActive (false);
		fullScreenPopup.gameObject.SetActive (false);
		infoTextWindow.gameObject.SetActive (false);
		loadingWindow.gameObject.SetActive (false);

		// Show Blur
		foreach (BlurOptimized b in camerasBlur) { b.enabled = true; }

		// Subscribe to events
		GameManager.instance.gameStateChanged += OnGameStateChanged;
	}
}
