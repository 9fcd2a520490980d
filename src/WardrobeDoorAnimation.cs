/*
 * Animates a wardrobe whenever its door changes. Opening squashes the door to 5% height, lowers
 * the rod and flips the eyes vertically, and closing tweens them back. Running tweens are killed
 * first, so quick toggles restart from the current state.
 */
using UnityEngine;
using DG.Tweening;

public class WardrobeDoorAnimation : MonoBehaviour, IDoorEvents 
{
	public Transform WardrobeDoor;
	public Transform WardrobeRod;
	public Transform WardrobeEyes;

	private Tweener doorTweener;
	private Tweener rodTweener;
	private Tweener eyesTweener;
	
	public void OnDoorChanged(bool isDoorOpen)
	{
		float doorScaleY = 1f;
		float rodPosY = 2.437732f;
		float eyesScaleY = 1f;

		if(isDoorOpen)
		{
			doorScaleY = 0.05f;
			rodPosY = 0.573f;
			eyesScaleY = -1f;
		}

		if(doorTweener != null)
		{
			doorTweener.Kill();
		}
		if(rodTweener != null)
		{
			rodTweener.Kill();
		}
		if(eyesTweener != null)
		{
			eyesTweener.Kill();
		}

		doorTweener = WardrobeDoor.DOScale(new Vector3(1f, doorScaleY, 1f), 0.3f).SetEase(Ease.InOutExpo);
		rodTweener = WardrobeRod.DOLocalMoveY(rodPosY, 0.3f).SetEase(Ease.InOutExpo);

		// The eyes flip in 0.1 s, faster than the 0.3 s door and rod.
		eyesTweener = WardrobeEyes.DOScale(new Vector3(1f, eyesScaleY, 1f), 0.1f).SetEase(Ease.InExpo);
	}
}
