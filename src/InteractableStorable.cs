using UnityEngine;
using DG.Tweening;

public class InteractableStorable : MonoBehaviour 
{
	public StorableSize Size = StorableSize.MEDIUM;
	public int OrderInReceiver = -1;

    [Header("Transform values when stored")]
    public Vector3 PositionOnStored = Vector3.zero;
    public Vector3 RotationOnStored = Vector3.zero;
    public Vector3 ScaleOnStored = Vector3.one;

    public bool IsStored { get; private set; }

    public ReceiverStorable receiverOwner;

    private Interactable interactable;
    private Door doorOwner;

    private void Awake()
    {
        IsStored = false;
        interactable = this.GetComponent<Interactable>();
    }

    /// <summary>
    /// A stored object can be dragged unless it has a door owner whose door is closed. Objects that
    /// are not stored are always draggable.
    /// </summary>
    public bool CanBeDragged()
    {
        if (IsStored)
        {
            if (doorOwner != null)
            {
                if (!doorOwner.GetIfDoorOpen())
                    return false;
            }
        }

        return true;
    }

	public void StoreInPosition(Vector3 storePosition, bool isStoredOnStart = false)
	{
        // Busy blocks dragging while the store animation runs. When the object is stored on start
        // it is released at once.
        interactable.SetBusy(true);

        // sets variables
        IsStored = true;
        interactable.Rigidbody.isKinematic = true;
        interactable.Rigidbody.velocity = Vector3.zero;
        interactable.SurfaceCollider.isTrigger = true;

        // kills if already being animated
        DOTween.Kill(this.transform, false);
        DOTween.Kill(interactable.View.transform, false);
        
        // animates the storing
        if (!isStoredOnStart)
        {
	        // Offsets are applied only when animating. A start-stored object is not moved by this
	        // method at all.
	        storePosition += PositionOnStored;
	        this.transform.DOMove(storePosition, 0.1f, false).OnComplete(() =>
	        {
	            interactable.SetBusy(false);
	        });

	        interactable.View.transform.DOScale(ScaleOnStored, 0.1f);
	        interactable.View.transform.DOLocalRotate(RotationOnStored, 0.1f, RotateMode.Fast);
		}
		else
        {
			interactable.SetBusy(false);
        }
    }

    public void ReleaseFromStoring()
    {
	    // calls the owner to unregister the object from the list so its place in the queue is freed
        receiverOwner.OnReleasedStorable(interactable);

        // calculates a new position to drop it (it should be as close to the receiver as possible)
        var newPosition = Vector3.MoveTowards(this.transform.position, Camera.main.transform.position, 2f);
        newPosition.z += receiverOwner.ReleasePositionInZ;
        
		// releases from owners
        receiverOwner = null;
        doorOwner = null;
        
        // sets the object in the new position
        this.transform.position = newPosition;

        // sets variables so objects falls
        interactable.Rigidbody.isKinematic = false;
        interactable.SurfaceCollider.isTrigger = false;
        IsStored = false;
    }
    
    public void SetOwners(ReceiverStorable newReceiverOwner, Door newDoorOwner)
    {
    	receiverOwner = newReceiverOwner;
    	doorOwner = newDoorOwner;
    }
}
