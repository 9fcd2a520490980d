/*
 * Cycles through wall decorations on click and keeps only the one at DecorationNumber active. The
 * chosen one bounces in from a stretched scale, with tap particles 10 pixels below this object's
 * screen point and a tap sound. Start applies the initial index without advancing it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class WallDecoration : MonoBehaviour, IPointerClickHandler
{
	public GameObject TouchDetector;
	public Transform[] Decorations;
	public int DecorationNumber;

	public void OnPointerClick(PointerEventData eventData)
	{
		// With three decorations the index runs 0, 1, 2, 0.
		DecorationNumber++;
		// Wraps after the last decoration.
		if(DecorationNumber >= Decorations.Length)
		{
			DecorationNumber = 0;
		}

		HideOtherDecorations();

		Vector3 screenPosition = Camera.main.WorldToScreenPoint(transform.position);
		screenPosition.y -= 10f;
		EffectsController.instance.ShowTapParticles(screenPosition);

		GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnTapSound,
		                                                  ZenraNia.SoundKitChannel.SFX_CHANNEL);
	}

	private void HideOtherDecorations()
	{	
		for(int i = 0; i < Decorations.Length; i++)
		{
			if(i == DecorationNumber)
			{
				// Starts tall and narrow, then springs back to unit scale over 0.7 s.
				Decorations[i].localScale = new Vector3(0.7f, 1.3f, 0.7f);
				Decorations[i].DOScale(Vector3.one, 0.7f).SetEase(Ease.OutElastic);
			}
			Decorations[i].gameObject.SetActive(i == DecorationNumber);
		}
	}

	private void Start()
	{
		HideOtherDecorations();	
	}
}
