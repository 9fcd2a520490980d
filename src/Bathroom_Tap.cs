/*
 * Toggles a tap on each click by flipping IsRunningWater, showing or hiding the water object and
 * playing a tap sound. Turning it on starts a looping water sound and registers it with the
 * RoomController, and turning it off unregisters and stops that sound. The handle adds -180 or
 * +180 degrees about local z, so successive clicks swing it back and forth.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class Bathroom_Tap : MonoBehaviour, IPointerClickHandler
{
	public bool IsRunningWater {get; private set;}

	public GameObject Water;
	public GameObject Tap;
	public RoomController RoomController;

	private AudioSource runningWaterSource;

	public void OnPointerClick(PointerEventData eventData)
	{
		IsRunningWater = !IsRunningWater;
		Water.SetActive(IsRunningWater);

		float yRotation = 0f;

		GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnFaucetTap,
		                                                  ZenraNia.SoundKitChannel.SFX_CHANNEL);

		if(IsRunningWater)
		{
			yRotation = -180f;

			runningWaterSource = GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnWateringPlants,
		                                                  ZenraNia.SoundKitChannel.SFX_CHANNEL);

			RoomController.AddAudioSource(runningWaterSource);
			runningWaterSource.loop = true;
		}
		else
		{
			yRotation = 180f;

			// The source is only assigned when the water is turned on.
			if(runningWaterSource != null)
			{
				RoomController.RemoveAudioSource(runningWaterSource);
				runningWaterSource.loop = false;
				runningWaterSource.Stop();
			}
		}

		Tap.transform.DOLocalRotate(new Vector3(0f, 0f, yRotation), 1f, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuint);
	}

	private void Start()
	{
		Water.SetActive(IsRunningWater);
	}
}
