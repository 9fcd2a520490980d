/*
 * Squashes and springs a plant on click. It plays a tap sound and particles at the pointer, sets
 * the view to (1.2, 0.8, 1.2) and bounces it back to unit scale over 0.5 s with elastic easing.
 * Clicks are ignored until the bounce finishes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class Plant : MonoBehaviour, IPointerClickHandler
{
	public Transform PlantView;

	private bool isBusy = false;

	public void OnPointerClick(PointerEventData eventData)
	{
		if(isBusy)
		{
			return;
		}

		isBusy = true;

		GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnTapSound,
		                                                  ZenraNia.SoundKitChannel.SFX_CHANNEL);

		EffectsController.instance.ShowTapParticles(eventData.position);

		PlantView.localScale = new Vector3(1.2f, 0.8f, 1.2f);
		PlantView.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutElastic).OnComplete(() =>
		{
			isBusy = false;
		});
	}
}
