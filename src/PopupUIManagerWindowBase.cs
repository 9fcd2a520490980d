/*
 * Shared show and close behaviour for popups. Show and Close notify UIController, set or clear
 * isTapAllowed and optionally play a sound, then run UnHide or Hide. Those fade the CanvasGroup
 * over 0.1s and scale between 0.9 and 1 over 0.3s, with Hide deactivating the object once its fade
 * completes. Subclasses gate their tap handlers on isTapAllowed.
 */
using UnityEngine;
using DG.Tweening;
using ZenraNia;

public class PopupUIManagerWindowBase : MonoBehaviour
{
	private CanvasGroup canvasGroup;
	protected bool isTapAllowed;

	void OnEnable()
	{
		// Looked up on each enable; Hide and UnHide use it, so the object needs a CanvasGroup.
		canvasGroup = GetComponent<CanvasGroup>();
	}

	public void Show(bool playSound = true, float delay = 0)
	{
		UIController.instance.OnPopupShowed(this);
		isTapAllowed = true;

		if(playSound)
		{
			GameManager.instance.soundKit.PlayClip(UIController.instance.openWindowClip,SoundKitChannel.SFX_CHANNEL);
		}

		UnHide(delay);
	}

	public void Close(bool playSound = true, float delay = 0f, bool closeOthers = false)
	{
		UIController.instance.OnPopupClosed(this, closeOthers);
		isTapAllowed = false;

		if(playSound)
		{

			GameManager.instance.soundKit.PlayClip(UIController.instance.closeWindowClip,SoundKitChannel.SFX_CHANNEL);
		}

		Hide(delay);
	}

	public void Hide(float delay = 0f)
	{
		// Snaps to full alpha and scale first so the fade always starts from the open state.
		canvasGroup.alpha = 1;
		transform.localScale = Vector3.one;
		canvasGroup.DOFade(0,0.1f).SetDelay(delay).SetEase(Ease.OutQuad).OnComplete(() =>
		                                                                            {
			gameObject.SetActive(false);
		});
		
		transform.DOScale(new Vector3(0.9f,0.9f,0.9f),0.3f).SetDelay(delay).SetEase(Ease.OutExpo);
	}

	public void UnHide(float delay = 0)
	{
		// Activating first runs OnEnable when the object was inactive, so canvasGroup is set
		// before the fade uses it.
		gameObject.SetActive(true);
		canvasGroup.alpha = 0;

		transform.localScale = new Vector3(0.9f,0.9f,0.9f);
		canvasGroup.DOFade(1,0.1f).SetDelay(delay).SetEase(Ease.OutQuad);
		transform.DOScale(Vector3.one,0.3f).SetDelay(delay).SetEase(Ease.OutExpo);
	}
}
