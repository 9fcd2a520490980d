/*
 * Refills a bucket that is held over this object for one second: hovering schedules the refill,
 * leaving cancels it, and drops are never accepted.
 */
using UnityEngine;

public class PoolBucketRefiller : MonoBehaviour, IDragAndDropEvents
{
    private Bucket bucket;

    public void OnDraggingOver(Interactable interactable)
    {
        if (interactable.InteractableType == InteractableType.BUCKET)
        {
            // Only one bucket is tracked; a later one replaces it.
            bucket = interactable.GetComponent<Bucket>();
            Invoke("RefillBucket", 1.0f);
        }
    }

    public void OnDragExit(Interactable interactable)
    {
        if (interactable.InteractableType == InteractableType.BUCKET)
        {
            bucket = null;
            CancelInvoke("RefillBucket");
        }
    }

    public bool OnDragEndedOverThis(Interactable interactable)
    {
        return false;
    }

    private void RefillBucket()
    {
        if (bucket != null)
        {
            bucket.Refill();
        }
    }

}
