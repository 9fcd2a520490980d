/*
 * Relays character capture and release from a capture area to the toilet; the other capture
 * callbacks do nothing.
 */
using UnityEngine;

public class ToiletCaptureCharacter : MonoBehaviour, ICaptureCharacterEvents
{
    public Toilet Toilet;

    #region ICaptureCharacterEvents implementation

    public void OnTouchDetectorTap(Interactable interactable)
    {
    }

    public bool OnOtherInteractableCaptured(Interactable interactable)
    {
        return false;
    }


    public void OnDragWithoutCapturedCharacter(Interactable ineractable)
    {
    }

    public void OnCharacterCaptured(Interactable interactable)
    {
        // Capture starts the toilet's close, wait and flush sequence.
        Toilet.OnCharacterInside(interactable);
    }

    public void OnCharacterReleased(Interactable interactable)
    {
        Toilet.OnCharacterReleased();
    }

    #endregion
}
