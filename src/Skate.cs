/*
 * Rolls a skateboard when a character is captured on it, pushing with a force of 300 alternately
 * right and left, starting to the left. Any collision reverses the horizontal velocity, so it
 * bounces back off obstacles while keeping its vertical and depth speed. Other capture events are
 * ignored.
 */
using UnityEngine;

public class Skate : MonoBehaviour, ICaptureCharacterEvents {

    private Rigidbody skateRigidbody;
    private bool directionRight;

    public void OnCharacterCaptured(Interactable interactable) {

        GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnSkateRolling, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        if (directionRight) {
            skateRigidbody.AddForce(Vector3.right * 300);
        } else {
            skateRigidbody.AddForce(Vector3.left * 300);
        }
        directionRight = !directionRight;
    }

    public void OnCharacterReleased(Interactable interactable) {
    }

    public void OnTouchDetectorTap(Interactable interactable) {
    }

    public bool OnOtherInteractableCaptured(Interactable interactable) {
        return false;
    }

    public void OnDragWithoutCapturedCharacter(Interactable ineractable) {
    }

    void OnCollisionEnter(Collision collision) {

        Vector3 velocity = skateRigidbody.velocity;
        velocity.x = -velocity.x;
        skateRigidbody.velocity = velocity;

    }

    void Start() {
        skateRigidbody = GetComponent<Rigidbody>();
    }
}
