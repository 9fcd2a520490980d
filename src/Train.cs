/*
 * Runs a train and its wagon along their paths only while a character rides: capture plays both
 * path animators and release pauses them. Each enable pauses both and sets a flag, so if a
 * character is still aboard, Update restarts them once.
 */
using Jacovone;
using UnityEngine;

public class Train : MonoBehaviour, ICaptureCharacterEvents {

    public PathMagicAnimator TrainPathAnimator;
    public PathMagicAnimator WagonPathAnimator;

    private bool shouldRunTrain;
    private bool isCharacterOnTrain;

    public bool OnOtherInteractableCaptured(Interactable interactable) {
        return false;
    }

    public void OnDragWithoutCapturedCharacter(Interactable ineractable) {
    }

    public void OnCharacterCaptured(Interactable interactable) {

        GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnTrainStarted, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        isCharacterOnTrain = true;

        TrainPathAnimator.Play();
        WagonPathAnimator.Play();
    }
    public void OnCharacterReleased(Interactable interactable) {

        isCharacterOnTrain = false;

        TrainPathAnimator.Pause();
        WagonPathAnimator.Pause();
    }

    private void OnEnable() {
        TrainPathAnimator.Pause();
        WagonPathAnimator.Pause();

        // The flag is consumed only on a frame with a rider present, so without one it stays
        // pending until a capture.
        shouldRunTrain = true;
    }

    void Update() {
        
        if(shouldRunTrain && isCharacterOnTrain) {
            shouldRunTrain = false;
            TrainPathAnimator.Play();
            WagonPathAnimator.Play();
        }
    }

    public void OnTouchDetectorTap(Interactable interactable) {

    }
}
