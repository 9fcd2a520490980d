/*
 * Moves one balloon between the receiver's hidden stack and the room. Collecting freezes its
 * physics, disables touch and parents it, hidden, under the receiver's group. Releasing reverses
 * that, reparents it into the current room and hands it the live drag. Hitting a Roof-tagged
 * collider sends it back to the stack.
 */
using ZenraNia;
using UnityEngine;
using UnityEngine.EventSystems;

public class BalloonInteractable : MonoBehaviour
{
    public BalloonReceiver BalloonDispenser;
    Interactable interactable;

    /// <summary>
    /// Fetches the Interactable here when it is missing, because the receiver's Start can collect
    /// this balloon before this component's Start has run. Zeroing the velocity and making the body
    /// kinematic keeps the balloon still at the given local position.
    /// </summary>
    public void CollectInCluster(Vector3 position)
    {
        if (interactable == null)
        {
            interactable = GetComponent<Interactable>();
        }

        interactable.Rigidbody.useGravity = false;
        interactable.Rigidbody.velocity = Vector3.zero;
        interactable.Rigidbody.isKinematic = true;
        interactable.TouchCollider.enabled = false;
        interactable.transform.SetParent(BalloonDispenser.BalloonGroup);
        interactable.transform.localPosition = position;
        interactable.View.SetActive(false);
    }

    public void ReleaseFromCluster(PointerEventData eventData)
    {
        // Uses the Interactable set by Start or by an earlier collect. The body becomes dynamic
        // again, but gravity stays off.
        interactable.Rigidbody.useGravity = false;
        interactable.Rigidbody.isKinematic = false;
        interactable.TouchCollider.enabled = true;
        interactable.View.SetActive(true);
        interactable.transform.SetParent(SceneController.instance.GetActualRoom().transform);
        InteractableDragAndDrop.TransferTouch(eventData, interactable.TouchCollider.gameObject);
    }

    private void Explode()
    {
        interactable.View.SetActive(false);
        BalloonDispenser.CollectInteractableCluster(this);

        // After the collect, the balloon moves to the front of its parent's children.
        // SetBalloonsArray then refills the array in sibling order, which puts it at index 0, the
        // slot that releases reach last.
        transform.SetAsFirstSibling();
        BalloonDispenser.SetBalloonsArray();
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.gameObject.CompareTag("Roof"))
        {
            Explode();
        }
    }

    private void Start()
    {
        interactable = GetComponent<Interactable>();
    }
}
