/*
 * Toggles a faucet on each tap: the water visual and the receiver collider follow the running
 * state, and the handle turns. Turning it on starts a looping water sound and registers it with
 * the room controller, and turning it off unregisters and stops that sound.
 */
using DG.Tweening;
using UnityEngine;

public class KitchenTap : MonoBehaviour {

    public BoxCollider KitchenReceiver;
    public GameObject Water;
    public GameObject Tap;
    public RoomController RoomController;
    public GameObject TouchDetector;
    private AudioSource runningWaterSource;

    public bool IsRunningWater { get; private set; }
    public void OnKitchenTap_Tap() {
        IsRunningWater = !IsRunningWater;
        KitchenReceiver.enabled = IsRunningWater;
        Water.SetActive(IsRunningWater);
        float eulerY = 0;
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnFaucetTap, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        if (IsRunningWater) {
            // Rotation is added to the current angle, so opening turns by -180 and closing by
            // +180, returning the handle to where it started.
            eulerY = -180;
            runningWaterSource = GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnWateringPlants, ZenraNia.SoundKitChannel.SFX_CHANNEL);
            RoomController.AddAudioSource(runningWaterSource);
            runningWaterSource.loop = true;
        } else {
            eulerY = 180;
            if (runningWaterSource != null) {
                RoomController.RemoveAudioSource(runningWaterSource);
                runningWaterSource.loop = false;
                runningWaterSource.Stop();
            }
        }

        Tap.transform.DOLocalRotate(new Vector3(0, 0, eulerY), 1, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuint);

    }

    void Start() {
        Water.SetActive(IsRunningWater);
    }
}
