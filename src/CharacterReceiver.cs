/*
 * Decides what happens when an interactable is hovered over or dropped on one body part of a
 * character. Hover and exit are passed on only from the head, and only to interactables that have
 * an InteractableWithCharacter part. On a drop, OnDragEndedOverThis first refuses the drop in
 * several cases, then routes it to the character interaction or to wearable placement. Its bool
 * tells the caller whether the drop was accepted.
 */
using DG.Tweening;
using UnityEngine;

public class CharacterReceiver : MonoBehaviour, IDragAndDropEvents
{
    public Character ReceiverCharacter;
    public CharacterBodyPart ReceiverBodyPart;

    public void OnDraggingOver(Interactable interactable)
    {
        if (ReceiverBodyPart == CharacterBodyPart.HEAD && interactable.InteractableWithCharacter != null)
        {
            interactable.InteractableWithCharacter.OnDraggingOverCharacter(ReceiverCharacter);
        }
    }

    public void OnDragExit(Interactable interactable)
    {
        if (ReceiverBodyPart == CharacterBodyPart.HEAD && interactable.InteractableWithCharacter != null)
        {
            interactable.InteractableWithCharacter.OnDraggingExitCharacter(ReceiverCharacter);
        }
    }

    /// <summary>
    /// A character that cannot catch still accepts head wearables and any non-wearable; this check
    /// refuses only the other wearables.
    /// </summary>
    public bool OnDragEndedOverThis(Interactable interactable)
    {
        if (!ReceiverCharacter.CanCatchInteractables && interactable.InteractableWearable != null &&
            !interactable.InteractableWearable.IsWearableOnHead)
        {
            return false;
        }

        if (interactable.GetBusy())
        {
            return false;
        }

        // A view that is still tweening, for example easing back after ChangeTransformOnDrag, is
        // refused so the drop does not cut into the animation.
        if (DOTween.IsTweening(interactable.View.transform))
        {
            return false;
        }

        // Character interaction comes before wearing, so an interactable with both parts that is
        // dropped on the head is never worn.
        if (interactable.InteractableWithCharacter != null && ReceiverBodyPart == CharacterBodyPart.HEAD)
        {
            interactable.InteractableWithCharacter.OnReleasedOnCharacter(ReceiverCharacter);
            return true;
        }

        if (interactable.InteractableWearable != null)
        {
            // Only a head placement plays the character's sound; arm and body placements are
            // silent.
            if (ReceiverBodyPart == CharacterBodyPart.HEAD && interactable.InteractableWearable.IsWearableOnHead)
            {
                ReceiverCharacter.PlayNormalSound();
                ReceiverCharacter.OnDragInteractable(interactable, ReceiverBodyPart);
                return true;
            }

            // Either arm accepts a hand wearable, and the exact part is passed on so the character
            // knows which side.
            if (ReceiverBodyPart == CharacterBodyPart.LEFTARM || ReceiverBodyPart == CharacterBodyPart.RIGHTARM)
            {
                if (interactable.InteractableWearable.IsWearableOnHand)
                {
                    ReceiverCharacter.OnDragInteractable(interactable, ReceiverBodyPart);
                    return true;
                }
            }

            if (ReceiverBodyPart == CharacterBodyPart.BODY && interactable.InteractableWearable.IsWearableOnBody)
            {
                ReceiverCharacter.OnDragInteractable(interactable, ReceiverBodyPart);
                return true;
            }

            return false;
        }

        // Non-wearables dropped on anything other than the head end here and are refused.
        return false;
    }
}
