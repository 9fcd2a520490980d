/*
 * Shows a promotional button that slides down onto the title screen and wiggles its icon at
 * intervals. Start subscribes to game-state changes and parks the button group 480 units above its
 * resting y. Entering the title state activates the object and starts StartAnimatingIcon. That
 * coroutine waits for the ad bundle, fills the icon once, tweens the group down and hands off to
 * AnimateIcon. AnimateIcon restarts itself after each wiggle while the object is active, so the
 * intro and playing states, which deactivate it, end the loop.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class MoreAppsButton : MonoBehaviour 
{
	public Canvas								moreAppsButtonCanvas;
	public RectTransform						moreAppsButtonGroup;
	public RectTransform						iconTransform;
	public Image								iconImage;
	/// <summary>
	/// Cached waits are reused by every AnimateIcon pass instead of allocating a new WaitForSeconds
	/// each loop.
	/// </summary>
	WaitForSeconds								animationDelay3secs;
	WaitForSeconds			animationDelay5secs;
	MoreAppsUnit								moreAppsUnit;
	/// <summary>
	/// Set once the icon sprite is assigned, so later visits to the title screen keep the same unit
	/// instead of fetching another.
	/// </summary>
	bool										isAdLoaded;
	Vector3 									rotateToLeft			= new Vector3(0, 0, -3);
	Vector3 									rotateToRight			= new Vector3(0, 0, 3);
	Vector3 									scaleToSmall			= new Vector3(0.8f,0.8f,0.8f);
	Vector3 									scaleToBig				= new Vector3(1.2f,1.2f,1.2f);
	float 										timeInterval			= 0.1f;
	/// <summary>
	/// The first slide-in waits 1.5s; StartAnimatingIcon lowers this to 0.2s after use, so only the
	/// first appearance is slow.
	/// </summary>
	float 										showButtonDelay			= 1.5f;

	void Start()
	{
		GameManager.instance.gameStateChanged += OnGameStateChanged;

		iconTransform.localRotation = Quaternion.Euler(Vector3.zero);
		iconTransform.localScale = Vector3.one;

		Vector3 anchoredPos = moreAppsButtonGroup.anchoredPosition;
		anchoredPos.y = 480f;
		moreAppsButtonGroup.anchoredPosition = anchoredPos;

		animationDelay3secs = new WaitForSeconds(3f);
		animationDelay5secs = new WaitForSeconds(5f);
	}	

	void OnGameStateChanged()
	{
		switch(GameManager.instance.gameState)
		{
		case GameState.Intro:
			gameObject.SetActive(false);
			break;
		case GameState.GameTitle:
			// Active, so the coroutine can run; the group stays parked off-screen until it slides in.
			gameObject.SetActive(true);
			StartCoroutine(StartAnimatingIcon());
			break;
		case GameState.Playing:
			gameObject.SetActive(false);
			break;
		}
	}
	
	IEnumerator StartAnimatingIcon()
	{
		// Polls once per frame until the bundle is ready; the game state may have left the title
		// screen meanwhile, which the next check handles.
		while (!GameManager.instance.adBundleLoader.isAdBundleLoaded)
		{
			yield return null;
		}
		
		if (GameManager.instance.gameState != GameState.GameTitle)
		{
			yield break;
		}

		moreAppsButtonCanvas.gameObject.SetActive(true);

		if(!isAdLoaded){
			moreAppsUnit = GameManager.instance.adBundleLoader.GetMoreAppsUnitForButton();
			iconImage.sprite = moreAppsUnit.icon;
			isAdLoaded = true;
		}

		Vector2 startAnchoredPos = moreAppsButtonGroup.anchoredPosition;
		startAnchoredPos.y = 480f;

		Vector2 endAnchoredPos = moreAppsButtonGroup.anchoredPosition;
		endAnchoredPos.y = 0f;

		moreAppsButtonGroup.anchoredPosition = startAnchoredPos;
		// Slides from y=480 to y=0 over 0.4s with the x position unchanged, after the current
		// showButtonDelay.
		moreAppsButtonGroup.DOAnchorPos(endAnchoredPos, 0.4f).SetEase(Ease.OutQuint).SetDelay(showButtonDelay);
		showButtonDelay = 0.2f;

		StartCoroutine(AnimateIcon(animationDelay3secs));
	}

	IEnumerator AnimateIcon (WaitForSeconds waitTime)
	{
		yield return waitTime;
		// Skips the wiggle and stops the loop if the button has been hidden during the wait.
		if(gameObject.activeInHierarchy)
		{
			// All tweens start now and are staggered only by delays; with timeInterval 0.1 the
			// rotations run at 0, 0.2, 0.3 … 0.8s for 0.1s each and end level at 0.9s, while the
			// scale drops to 0.8 in the first 0.1s, grows to 1.2 from 0.3s and returns to 1 from
			// 0.9s.
			iconTransform.DOLocalRotate(rotateToLeft, timeInterval).SetEase(Ease.Linear);
			iconTransform.DOLocalRotate(rotateToRight, timeInterval).SetEase(Ease.Linear).SetDelay(timeInterval*2);
			iconTransform.DOLocalRotate(rotateToLeft, timeInterval).SetEase(Ease.Linear).SetDelay(timeInterval*3);
			iconTransform.DOLocalRotate(rotateToRight, timeInterval).SetEase(Ease.Linear).SetDelay(timeInterval*4);
			iconTransform.DOLocalRotate(rotateToLeft, timeInterval).SetEase(Ease.Linear).SetDelay(timeInterval*5);
			iconTransform.DOLocalRotate(rotateToRight, timeInterval).SetEase(Ease.Linear).SetDelay(timeInterval*6);
			iconTransform.DOLocalRotate(rotateToLeft, timeInterval).SetEase(Ease.Linear).SetDelay(timeInterval*7);
			iconTransform.DOLocalRotate(Vector3.zero, timeInterval).SetEase(Ease.Linear).SetDelay(timeInterval*8);
			iconTransform.DOScale(scaleToSmall, timeInterval).SetEase(Ease.Linear);
			iconTransform.DOScale(scaleToBig, timeInterval).SetEase(Ease.Linear).SetDelay(timeInterval*3);
			iconTransform.DOScale(Vector3.one, timeInterval).SetEase(Ease.Linear).SetDelay(timeInterval*9);

			// Later passes wait 5s instead of the first 3s.
			StartCoroutine(AnimateIcon(animationDelay5secs));
		}
	}
}
