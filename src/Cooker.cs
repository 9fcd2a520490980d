/*
 * Runs an oven: storing a BOWL_REFILLER item lights it, forces the door shut and schedules an
 * alarm two seconds later, while any other stored item, or a release, turns the light off.
 */
using UnityEngine;

public class Cooker : MonoBehaviour, IReceiverStorableEvents {

    public GameObject OvenLight;
    public Door OvenDoor;

    public ReceiverStorable ReceiverStorable;

    public void OnStoredInteractable(Interactable interactable) {
        if(interactable.InteractableType == InteractableType.BOWL_REFILLER) {
            OvenLight.SetActive(true);
            OvenDoor.ForceCloseDoor();
            Invoke("OvenAlarm", 2);
        } else {
            OvenLight.SetActive(false);
        }
    }

    public void OnReleasedInteractable(Interactable interactable) {
        OvenLight.SetActive(false);
    }

    /// <summary>
    /// Called by name through Invoke; if the door has been reopened by then, no sound plays and the
    /// light is left as it is.
    /// </summary>
    void OvenAlarm() {
        if (OvenDoor.GetIfDoorOpen() == false) {
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnOvenFinished, ZenraNia.SoundKitChannel.SFX_CHANNEL);
            OvenLight.SetActive(false);
        }
    }

    void Start() {
        OvenLight.SetActive(false);
        ReceiverStorable.SetEventsReceiver(this);
    }
}
