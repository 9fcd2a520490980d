/*
 * Animates a watering can in two situations. Released on a character, it plays a timed sequence:
 * fly above the character, tip over with a splash, tip back and return, with physics locked until
 * the last step. Dragged over a plant, ShowWateringTransition tips the view and starts looping
 * water and particles, and EndWateringTransition undoes this. A flag keeps the show step from
 * repeating until the return tween has finished.
 */
using UnityEngine;
using DG.Tweening;

public class WateringCan : InteractableWithCharacter {

    public GameObject WateringParticles;
    public GameObject WaterSplashParticles;

    private Interactable interactable;

    private Vector3 wateringCanRotation = new Vector3(0, 0, 90);
    private Vector3 wateringPosition = new Vector3(0, 0.5f, 0);
    private bool isAlreadyWateringFlower;

    private AudioSource wateringClipSource;

    private Tweener wateringTweener;
    private Tweener wateringPositionTweener;

    public override void OnDraggingOverCharacter(Character character) {
    }

    public override void OnDraggingExitCharacter(Character character) {
    }

    public override void OnReleasedOnCharacter(Character character) {

        // Made kinematic without gravity so physics leaves the can alone during the sequence; only
        // the final move's callback restores both and clears busy.
        interactable.SetBusy(true);
        character.CharacterPose.ShowSurpriseAnimation();

        interactable.Rigidbody.isKinematic = true;
        interactable.Rigidbody.useGravity = false;
        Vector3 characterPosition = character.transform.position;
        characterPosition.x += 0.5f;
        characterPosition.y += 2;
        // Captured before any tween starts, so the return goes back to where the view began.
        Vector3 lastPosition = interactable.View.transform.position;

        WaterSplashParticles.SetActive(false);
        // Timeline: move up from 0 to 0.2 s, tip from 0.21 to 0.41 s with the splash shown at its
        // end, tip back from 0.8 to 1.0 s, and return from 1.01 to 1.21 s.
        interactable.View.transform.DOMove(characterPosition, 0.2f);
        interactable.View.transform.DOLocalRotate(wateringCanRotation, 0.2f).SetDelay(0.21f).OnStart(() => {
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnWaterCharacter, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        }).OnComplete(() => {
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.KidHappy, ZenraNia.SoundKitChannel.SFX_CHANNEL);
            WaterSplashParticles.transform.position = characterPosition - new Vector3(0.4f, 0.4f, 0);
            WaterSplashParticles.SetActive(true);
        });
        interactable.View.transform.DOLocalRotate(Vector3.zero, 0.2f).SetDelay(0.8f);
        interactable.View.transform.DOMove(lastPosition, 0.2f).SetDelay(1.01f).OnComplete(() => {
            WaterSplashParticles.SetActive(false);
            interactable.Rigidbody.useGravity = true;
            interactable.Rigidbody.isKinematic = false;
            interactable.SetBusy(false);
        });
    }

    public void ShowWateringTransition() {
        if (isAlreadyWateringFlower)
            return;

        isAlreadyWateringFlower = true;

        wateringClipSource = GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnWateringPlants, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        wateringClipSource.loop = true;

        // Old tweens are killed without completing before new ones start on the same transform.
        if (wateringTweener != null) {
            wateringTweener.Kill(false);
            wateringTweener = null;
        }
        if (wateringPositionTweener != null) {
            wateringPositionTweener.Kill(false);
            wateringPositionTweener = null;
        }

        wateringTweener = interactable.View.transform.DOLocalRotate(wateringCanRotation, 0.2f);
        wateringPositionTweener = interactable.View.transform.DOLocalMove(wateringPosition, 0.2f);
        WateringParticles.SetActive(true);
    }
    public void EndWateringTransition() {
        // Assumes ShowWateringTransition ran first, since wateringClipSource is set only there.
        wateringClipSource.Stop();
        wateringClipSource.loop = false;

        // Killing without completing leaves the tip wherever it had reached, and the return below
        // starts from there.
        if (wateringTweener != null) {
            wateringTweener.Kill(false);
            wateringTweener = null;
        }
        if (wateringPositionTweener != null) {
            wateringPositionTweener.Kill(false);
            wateringPositionTweener = null;
        }
        WateringParticles.SetActive(false);
        // When worn, no return tween is started, so the view stays where the kill left it; the
        // flag is cleared at once.
        if (interactable.InteractableWearable.IsWeared) {
            isAlreadyWateringFlower = false;
            return;
        }

        // The flag clears only when the return move completes, so a drag-over within that 0.2 s is
        // ignored.
        wateringTweener = interactable.View.transform.DOLocalRotate(Vector3.zero, 0.2f);
        wateringPositionTweener = interactable.View.transform.DOLocalMove(Vector3.zero, 0.2f).OnComplete(() => 
            isAlreadyWateringFlower = false
        );
    }

    private void Start() {
        interactable = GetComponent<Interactable>();

        WateringParticles.SetActive(false);
        WaterSplashParticles.SetActive(false);
    }
}
