using UnityEngine;

//This class allow the dock to know if a specific object is entering, so we dont need to do the bounds logic doing the raycast from the touch, but we get the event with the collider straight away.... Somehow is doing the opposite xD
public class CharacterSelectionDetector : MonoBehaviour, IDragAndDropEvents
{
    public CharacterSelectionDock dock;

    //Check if there is someone over
    void IDragAndDropEvents.OnDraggingOver(Interactable interactable)
    { }

    //Check is nobody is over
    void IDragAndDropEvents.OnDragExit(Interactable interactable)
    { }

    //If the user releases the touch over, Call the dock function to detect the character
    bool IDragAndDropEvents.OnDragEndedOverThis(Interactable interactable)
    {
        // Characters are only parked while the dock slider is open.
        if (interactable.InteractableCharacter != null && dock.slider.dockOpened)
        {
            // Worn items come off first so they are not hidden with the character.
            interactable.InteractableCharacter.ReleaseWearables(true);
            dock.AddCharacterToDock(interactable.InteractableCharacter.CharacterName);

            //Remove Character from room and hide its gameobject
            SceneController.instance.GetActualRoom().OnCharacterLeft(interactable.InteractableCharacter);
            // The character leaves the room before being hidden.
            interactable.gameObject.SetActive(false);

            EffectsController.instance.ShowSmokeParticles(Camera.main.WorldToScreenPoint(interactable.transform.position));
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.CloseWindow, ZenraNia.SoundKitChannel.SFX_CHANNEL);

            return true;
        }

        return false;
    }
}
