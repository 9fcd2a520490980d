/*
 * Accepts a COOKING_INGREDIENT dropped on the pan: the pan is refilled, the ingredient disposed,
 * and true reports the drop as consumed, while any other item is declined.
 */
using UnityEngine;

public class PanReceiver : MonoBehaviour, IDragAndDropEvents {

    public CookingPan CookingPan;

    public bool OnDragEndedOverThis(Interactable otherInteractable) {
        if(otherInteractable.InteractableType == InteractableType.COOKING_INGREDIENT) {
            CookingPan.Refill();
            otherInteractable.InteractableDisposable.Dispose();
            return true;
        }
        return false;
    }

    public void OnDraggingOver(Interactable otherInteractable) {
    }

    public void OnDragExit(Interactable otherInteractable) {
    }
}
