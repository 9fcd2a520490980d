/*
 * Toggles a bedroom mobile on click by flipping isActive and switching the projector light. It
 * plays an on or off sound, notifies SceneController and shows tap particles 100 pixels below the
 * mobile's screen position. While the mobile is active, Update spins its view 0.5 degrees about y
 * each frame. A DOTween sequence clears isAnimating after 2 s, so clicks are ignored for that long
 * after each toggle.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class Mobile : MonoBehaviour, IPointerClickHandler
{
	public GameObject TouchDetector;
	public Transform MobileView;
	public Light LightProjector;

	private bool isActive = false;
	private bool isAnimating = false;

	public void OnPointerClick(PointerEventData eventData)
	{
		if(isAnimating)
		{
			return;
		}

		isAnimating = true;

		var sequence = DOTween.Sequence();
		sequence.AppendInterval(2.0f);
		sequence.AppendCallback(() =>
		{
			isAnimating = false;
		});

		isActive = !isActive;
		LightProjector.enabled = isActive;

		if(isActive)
		{
			GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnTapMobile,
			                                                  ZenraNia.SoundKitChannel.SFX_CHANNEL);
		}
		else
		{
			GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnTapSound,
			                                                  ZenraNia.SoundKitChannel.SFX_CHANNEL);
		}

		SceneController.instance.OnTapBedroomMobile(isActive);

		Vector3 screenPosition = Camera.main.WorldToScreenPoint(transform.position);
		screenPosition.y -= 100f;
		EffectsController.instance.ShowTapParticles(screenPosition);
	}

	private void Update()
	{
		if(isActive)
		{
			// The rate is per frame, so the speed depends on frame rate, for example 30 degrees
			// per second at 60 fps.
			Vector3 localRotation = MobileView.transform.localRotation.eulerAngles;
			localRotation.y += 0.5f;
			MobileView.transform.localRotation = Quaternion.Euler(localRotation);
		}
	}
}
