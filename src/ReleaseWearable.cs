/*
 * A drag that starts on one body-part area of a character takes off the wearable worn there and
 * passes the drag to it, so the user pulls the item off in one motion. The character's own touch
 * collider is switched off for half a second while this happens, and nothing happens if that part
 * wears nothing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class ReleaseWearable : MonoBehaviour, IBeginDragHandler, IDragHandler
{
    public Character Character;
    public CharacterBodyPart BodyPart;
    Interactable interactable;

    /// <summary>
    /// Empty, but implementing IDragHandler is what lets the EventSystem choose this object as drag
    /// target, so OnBeginDrag reaches it.
    /// </summary>
    void IDragHandler.OnDrag(PointerEventData eventData)
    { }

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        Interactable interactableWearableRelease = null;

        // A body part with no case here, or an empty slot, leaves the result null.
        switch (BodyPart)
        {
            case CharacterBodyPart.HEAD:
                if (Character.HeadInteractable != null)
                {
                    interactableWearableRelease = Character.HeadInteractable.GetComponent<Interactable>();
                }
                break;
            case CharacterBodyPart.LEFTARM:
                if (Character.LeftHandInteractable != null)
                {
                    interactableWearableRelease = Character.LeftHandInteractable.GetComponent<Interactable>();
                }
                break;
            case CharacterBodyPart.RIGHTARM:
                if (Character.RightHandInteractable != null)
                {
                    interactableWearableRelease = Character.RightHandInteractable.GetComponent<Interactable>();
                }
                break;
            case CharacterBodyPart.BODY:
                if (Character.BodyInteractable != null)
                {
                    interactableWearableRelease = Character.BodyInteractable.GetComponent<Interactable>();
                }
                break;
        }

        if (interactableWearableRelease != null && interactableWearableRelease.InteractableWearable != null)
        {
            // Stops the character taking the touch while the wearable leaves it; the sequence
            // turns the collider back on after 0.5 s.
            interactable.TouchCollider.enabled = false;
            var sequence = DOTween.Sequence();
            sequence.AppendInterval(0.5f);
            sequence.AppendCallback(delegate ()
            {
                interactable.TouchCollider.enabled = true;
            });

            interactableWearableRelease.InteractableWearable.ReleaseFromWearing();
            // Called after the release so the ongoing drag continues on the freed wearable.
            InteractableDragAndDrop.TransferTouch(eventData, interactableWearableRelease.TouchCollider.gameObject);
        }
    }

    void Start()
    {
        // Cached here, so the character must carry an Interactable.
        interactable = Character.GetComponent<Interactable>();
    }
}
