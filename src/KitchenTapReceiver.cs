/*
 * Reacts by type to items dragged under the running tap: bowls are cleaned, glasses refilled by
 * one, jugs refilled, and full cooking pans emptied with a success effect. Nothing happens while
 * the water is off, and a drop here is never accepted.
 */
using UnityEngine;

public class KitchenTapReceiver : MonoBehaviour, IDragAndDropEvents {

    public KitchenTap KitchenTap;

    public void OnDraggingOver(Interactable interactable) {

        if (!KitchenTap.IsRunningWater)
            return;

        if (interactable.InteractableType == InteractableType.BOWL) {
            interactable.GetComponent<InteractableEatable>().Clean();
        } else if (interactable.InteractableType == InteractableType.GLASS) {
            interactable.InteractableEatable.Refill(1);
        } else if (interactable.InteractableType == InteractableType.GLASSFILLER) {
            // Items of this type that carry no Jug component are skipped.
            Jug jug = interactable.GetComponent<Jug>();
            if (jug != null) {
                jug.Refill();
            }
        } else if (interactable.InteractableType == InteractableType.BOWL_REFILLER) {
            CookingPan cookingPan = interactable.GetComponent<CookingPan>();
            // Requiring IsFull means an empty pan shows no success effect and is left unchanged.
            if (cookingPan != null && cookingPan.IsFull) {
                Vector3 effectsPosition = Camera.main.WorldToScreenPoint(interactable.transform.position);
                EffectsController.instance.ShowSuccessParticles(effectsPosition);
                cookingPan.EmptyContent();
            }
        }
    }

    public void OnDragExit(Interactable interactable) {
    }

    public bool OnDragEndedOverThis(Interactable interactable) {
        return false;
    }
}
