/*
 * Attaches a draggable item to a character's hand, head or body and detaches it again. OnWearing
 * parents the item under a body pivot, applies per-slot position, rotation and scale, and turns it
 * into a kinematic trigger that follows the pivot. ReleaseFromWearing undoes each of those steps,
 * restores the view pose recorded by the drag component when one is present, and can push the item
 * away. An optional IWearableEvents on the same object is told of both transitions, and the
 * character is notified on release. Start caches the components both calls use, so it must run
 * first.
 */
using UnityEngine;
using UnityEngine.UI;

public class InteractableWearable : MonoBehaviour {

    //
    // Properties
    //
    public bool IsWearableOnHand = true;
    [Header("Hand or Arm Wearable")]
    [Tooltip("Is this wearable on the hands? Is this wearable on the head?")]
    public bool IsWearableOnHead;
    public bool IsWearableOnBody;
    public bool IgnoreHandRotation;

    public bool IsWeared { get; private set; }

    [Header("Transform values when weared on Hand")]
    [SerializeField] public Vector3 PositionOnWearingHand = Vector3.zero;
    [SerializeField] public Vector3 RotationOnWearingHand = Vector3.zero;
    [SerializeField] public Vector3 ScaleOnWearingHand = new Vector3(0.6f, 0.6f, 0.6f);

    [Header("Transform values when weared on Head")]
    [SerializeField] public Vector3 PositionOnWearingHead = Vector3.zero;
    [SerializeField] public Vector3 RotationOnWearingHead = Vector3.zero;
    [SerializeField] public Vector3 ScaleOnWearingHead = Vector3.one;

    [Header("Transform values when weared on Body")]
    [SerializeField] public Vector3 PositionOnWearingBody = Vector3.zero;
    [SerializeField] public Vector3 RotationOnWearingBody = Vector3.zero;
    [SerializeField] public Vector3 ScaleOnWearingBody = Vector3.one;

    [Header("Should hide hair when weared?")]
    public bool HideHair;

    //
    // Fields
    //
    Interactable interactable;
    /// <summary>
    /// Set only while worn. ReleaseFromWearing uses it to restore hair and notify the character, so
    /// a release must follow an OnWearing.
    /// </summary>
    Character characterWhoWearsThis;

    Transform bodyPivot;
    /// <summary>
    /// The parent before wearing, restored on release so the item returns to its earlier place in
    /// the hierarchy.
    /// </summary>
    Transform oldParent;

    IWearableEvents wearableEvents;

    CharacterBodyPart bodyPart;

    //
    // Public methods
    //
    public void OnWearing(Character character, Transform bodyPivot, CharacterBodyPart bodyPart) {
        // Marks the item busy and switches off its touch collider while worn; ReleaseFromWearing
        // undoes both.
        interactable.SetBusy(true);
        interactable.TouchCollider.enabled = false;

        this.characterWhoWearsThis = character;
        this.bodyPivot = bodyPivot;
        this.oldParent = transform.parent;
        this.bodyPart = bodyPart;

        Vector3 position = PositionOnWearingHand;
        Vector3 rotation = RotationOnWearingHand;
        Vector3 scale = ScaleOnWearingHand;
        // Hand values are the default, so any body part not listed below keeps them unchanged.
        switch (this.bodyPart) {
            case CharacterBodyPart.RIGHTARM:
                // Mirrors the hand pose for the right arm: X position and X/Z rotation are negated
                // and Y is reflected. For example, position (0.2, 0, 0) with rotation (10, 30, 5)
                // becomes (-0.2, 0, 0) with (-10, 330, -5).
                if (!IgnoreHandRotation) {
                    position.x = -position.x;
                    rotation.x = -rotation.x;
                    // A Y of 30 becomes 330, the same angle as -30.
                    rotation.y = 360 - rotation.y;
                    rotation.z = -rotation.z;
                }
                break;
            case CharacterBodyPart.HEAD:
                position = PositionOnWearingHead;
                rotation = RotationOnWearingHead;
                scale = ScaleOnWearingHead;

                if (HideHair) {
                    character.CharacterPose.SetTopHairVisible(false);
                }
                break;
            case CharacterBodyPart.BODY:
                position = PositionOnWearingBody;
                rotation = RotationOnWearingBody;
                scale = ScaleOnWearingBody;
                break;
        }

        if (this.wearableEvents != null) {
            this.wearableEvents.OnWearing();
        }

        // With worldPositionStays false, the position set below is local to the pivot rather than
        // carried over from the old parent.
        transform.SetParent(this.bodyPivot, false);

        // Scale and rotation go on the view child while position goes on the root, which is why
        // ReleaseFromWearing resets the view separately.
        interactable.View.transform.localScale = scale;
        transform.localPosition = position;
        interactable.View.transform.localRotation = Quaternion.Euler(rotation);

        IsWeared = true;
        // Kinematic with zero velocity, a trigger surface and no between-items collider, the item
        // rides on the pivot without physical contact.
        this.interactable.Rigidbody.isKinematic = true;
        this.interactable.Rigidbody.velocity = Vector3.zero;
        this.interactable.BetweenInteractablesCollider.gameObject.SetActive(false);
        interactable.SurfaceCollider.isTrigger = true;
    }

    public void ReleaseFromWearing(bool releaseWithForce = false) {
        interactable.SetBusy(false);

        if (HideHair && bodyPart == CharacterBodyPart.HEAD) {
            characterWhoWearsThis.CharacterPose.SetTopHairVisible(true);
        }

        if (this.wearableEvents != null) {
            this.wearableEvents.OnReleaseFromWearing();
        }

        // Runs before bodyPart is cleared, so the character receives the slot that was freed.
        this.characterWhoWearsThis.OnReleasedWearable(bodyPart);
        this.characterWhoWearsThis = null;
        this.bodyPivot = null;
        this.bodyPart = CharacterBodyPart.NONE;

        // worldPositionStays true leaves the item where it was on the character, now expressed in
        // the old parent's space.
        this.transform.SetParent(this.oldParent, true);
        this.interactable.transform.localRotation = Quaternion.Euler(Vector3.zero);
        IsWeared = false;
        interactable.TouchCollider.transform.localRotation = Quaternion.identity;

        if (this.interactable.DragAndDrop != null) {
            interactable.View.transform.localRotation = 
                Quaternion.Euler(this.interactable.DragAndDrop.GetViewInitialRotation());
            interactable.View.transform.localScale = interactable.DragAndDrop.GetViewInitialScale();
        }

        this.interactable.Rigidbody.isKinematic = false;
        interactable.SurfaceCollider.isTrigger = false;
        this.interactable.BetweenInteractablesCollider.gameObject.SetActive(true);

        if( releaseWithForce ) {
            // Pushes the item back toward its parent's origin, boosted along Y and Z. For example,
            // local position (0, 0, 2) normalizes to (0, 0, 1), flips to (0, 0, -1), scales to (0,
            // 0, -3.5) and yields a force of (0, 0, -350).
            Vector3 forceDirection = -this.interactable.transform.localPosition.normalized;
            forceDirection.y = forceDirection.y * 2.0F;
            forceDirection.z = forceDirection.z * 3.5F;
            this.interactable.Rigidbody.AddForce( forceDirection * 100);
        }

        // Re-enabled as the last step, after physics and colliders are back in place.
        interactable.TouchCollider.enabled = true;
    }

    //
    // Unity events methods
    //
    void Start() {
        IsWeared = false;
        interactable = GetComponent<Interactable>();
        wearableEvents = GetComponent<IWearableEvents>();
    }

    void Update() {
        if( IsWeared ) {
            // Holds the touch collider's world rotation at identity while worn, whatever the
            // pivot's rotation; on release its local rotation is reset instead.
            interactable.TouchCollider.transform.rotation = Quaternion.identity;
        }
    }

}

/// <summary>
/// Optional callbacks a wearable item can implement to react when it is put on and taken off.
/// </summary>
public interface IWearableEvents
{
    void OnWearing();
    void OnReleaseFromWearing();
}
