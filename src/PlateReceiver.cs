/*
 * Lets a plate hold one fruit. While a fruit is dragged over an empty, unworn plate, the colliders
 * between plate and fruit are switched off so the two can overlap. On drop, the fruit is placed
 * 0.2 units above the plate and parented to the plate's view, so it moves with the plate. Dragging
 * that fruit back out frees the plate and moves the fruit under the current room. hasFood and
 * foodInside together track the single occupant.
 */
using UnityEngine;
using DG.Tweening;

public class PlateReceiver : MonoBehaviour, IDragAndDropEvents
{
    /// <summary>
    /// The plate's own interactable; the method parameters are the dragged item.
    /// </summary>
    public Interactable Interactable;

    bool hasFood;
    Interactable foodInside;
    /// <summary>
    /// A world-space offset above the plate's position.
    /// </summary>
    Vector3 storedPosition = new Vector3(0, 0.2f, 0);

    public void OnDraggingOver(Interactable interactable)
    {
        if (interactable.InteractableType == InteractableType.FRUIT && !hasFood && !Interactable.InteractableWearable.IsWeared)
        {
            // Both sides lose their between-interactables collider and trigger, and the fruit also
            // loses its surface collider.
            Interactable.BetweenInteractablesCollider.enabled = false;
            Interactable.BetweenInteractablesTrigger.enabled = false;
            interactable.BetweenInteractablesTrigger.enabled = false;
            interactable.BetweenInteractablesCollider.enabled = false;
            interactable.SurfaceCollider.enabled = false;

        }
    }

    public void OnDragExit(Interactable interactable)
    {
        // Exit re-enables the colliders for any fruit, whether or not the hover had disabled them.
        if (interactable.InteractableType == InteractableType.FRUIT)
        {
            Interactable.BetweenInteractablesCollider.enabled = true;
            Interactable.BetweenInteractablesTrigger.enabled = true;
            interactable.BetweenInteractablesTrigger.enabled = true;
            interactable.BetweenInteractablesCollider.enabled = true;
            interactable.SurfaceCollider.enabled = true;
            // Only the fruit actually stored here frees the plate.
            if (foodInside != null && foodInside == interactable)
            {
                hasFood = false;
                foodInside = null;
                // The plate can be picked up again once it is empty.
                Interactable.TouchCollider.enabled = true;
                interactable.transform.SetParent(SceneController.instance.GetActualRoom().transform);
            }

        }
    }

    public bool OnDragEndedOverThis(Interactable interactable)
    {
        if (interactable.InteractableType == InteractableType.FRUIT && !hasFood && !Interactable.InteractableWearable.IsWeared)
        {
            // The plate cannot be touched while it holds food.
            Interactable.TouchCollider.enabled = false;
            hasFood = true;
            foodInside = interactable;

            interactable.BetweenInteractablesTrigger.enabled = false;
            interactable.BetweenInteractablesCollider.enabled = false;
            interactable.SurfaceCollider.enabled = false;
            // The body is kinematic while it is moved into place, then made non-kinematic again
            // with gravity left off and velocity zeroed.
            interactable.Rigidbody.isKinematic = true;
            interactable.Rigidbody.useGravity = false;
            interactable.Rigidbody.velocity = Vector3.zero;

            if (interactable.InteractableType == InteractableType.FRUIT)
            {
                interactable.transform.position = Interactable.transform.position + storedPosition;
            }
            else if (interactable.InteractableType == InteractableType.GLASS)
            {
                interactable.transform.position = Interactable.transform.position;
            }
            interactable.Rigidbody.isKinematic = false;
            // Parenting to the view makes the fruit follow the plate.
            interactable.transform.SetParent(Interactable.View.transform);
            return true;
        }

        return false;
    }
}
