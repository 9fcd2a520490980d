using UnityEngine;

//This class define the icon which, which you drag an item over it, it will be selected and it will be interacted when you release the UI touch
public class ServingReceiver : MonoBehaviour, IDragAndDropEvents
{
    public Interactable Interactable;

    public InteractableType InteractableToServe;

    //Check if there is someone over
    public void OnDraggingOver(Interactable interactable)
    {
        // Serving happens while hovering, not on release, and stops once the eatable is full.
        if (Interactable.InteractableEatable.IsFull())
            return;

        // A stored or clustered item inside a covered receiver cannot be served.
        if (Interactable.InteractableStorable != null)
        {
            if (!Interactable.InteractableStorable.CanBeDragged())
                return;

            if (Interactable.InteractableStorable.receiverOwner != null &&
                Interactable.InteractableStorable.receiverOwner.IsCovered)
            {
                return;
            }
        }

        if (Interactable.InteractableCluster != null && Interactable.InteractableCluster.ParentCluster.IsCovered &&
            Interactable.InteractableCluster.IsInCluster)
        {
            return;
        }

        //Only serve if there is content to release
        if (interactable.InteractableType == InteractableToServe)
        {
            InteractableServing ownerInteractableServing = interactable.GetComponent<InteractableServing>();
            // A busy or empty serving item is skipped, so hovering does not refill again mid
            // transition.
            if (ownerInteractableServing.HasContent && !ownerInteractableServing.IsBusy)
            {
                ownerInteractableServing.ShowServingTransition();
                Interactable.InteractableEatable.Refill(ownerInteractableServing.RefillType);
                if (interactable.GetComponent<IServingEvents>() != null)
                {
                    interactable.GetComponent<IServingEvents>().OnServedContent();
                }
            }
        }
    }

    //Check is nobody is over
    public void OnDragExit(Interactable interactable)
    { }

    //If the user releases the touch over, nothing happens; serving is done while dragging over
    public bool OnDragEndedOverThis(Interactable interactable)
    {
        return false;
    }
}
