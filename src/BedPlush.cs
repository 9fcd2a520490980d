/*
 * Places a plush toy on the left or right side of a bed and takes it out when dragged.
 * SetPlushInBed records the side and bed, reparents under the bed view, freezes physics, turns the
 * surface collider into a trigger, shifts the touch collider forward, shrinks and tilts the view
 * and tweens into the slot for that side. Dragging a plush that is in the bed calls ReleasePlush,
 * reports the freed side to the bed through OnPlushReleased and then clears the side.
 */
using UnityEngine;
using DG.Tweening;

public class BedPlush : MonoBehaviour, IWhileDragAndDropEvents
{
    private Interactable interactable;
    private bool isInBed = false;
    private Transform oldParent;
    private Bed bed;
    private string side;

    private Vector3 plushScaleInBed = new Vector3(0.8f, 0.8f, 0.8f);
    private Vector3 leftPlushPositionInBed = new Vector3(0.3f, 0.6f, -0.1f);
	/// <summary>
	/// Left and right mirror each other: the x position is negated and the z tilt is 330 versus 30,
	/// which is -30 versus +30 degrees.
	/// </summary>
	private Vector3 leftPlushRotationInBed = new Vector3(20f, 0f, 330f);
    private Vector3 rightPlushPositionInBed = new Vector3(-0.3f, 0.6f, -0.1f);
	private Vector3 rightPlushRotationInBed = new Vector3(20f, 0f, 30f);

    public void OnDrag()
	{
		if(isInBed)
		{
            ReleasePlush();
            // The side is read before it is cleared, so the bed learns which slot became free.
            bed.OnPlushReleased(side);
            side = string.Empty;
		}
	}

	public void OnDrop()
	{
	}

    public void ReleasePlush()
    {
        transform.SetParent(oldParent);

        isInBed = false;

        interactable.Rigidbody.isKinematic = false;

        interactable.BetweenInteractablesCollider.gameObject.SetActive(true);
		interactable.SurfaceCollider.isTrigger = false;
		// Undoes the forward shift of the touch collider made by SetPlushInBed.
		interactable.TouchCollider.transform.localPosition = new Vector3(0f, 0f, 0f);
		// Undoes the in-bed scale and tilt of the view.
		interactable.View.transform.localScale = interactable.DragAndDrop.GetViewInitialScale();
		interactable.View.transform.localRotation = Quaternion.Euler(interactable.DragAndDrop.GetViewInitialRotation());
    }

    public void SetPlushInBed(Transform bedView, Bed newBed, string side)
    {
        this.side = side;
        interactable.SetBusy(true);

        transform.SetParent(bedView, true);

        bed = newBed;

        interactable.Rigidbody.isKinematic = true;
        interactable.Rigidbody.velocity = Vector3.zero;

        interactable.BetweenInteractablesCollider.gameObject.SetActive(false);
		interactable.SurfaceCollider.isTrigger = true;
		interactable.TouchCollider.transform.localPosition = new Vector3(0f, 0f, 0.2f);

        interactable.View.transform.localScale = plushScaleInBed;

        // Only "Left" and "Right" are matched, and busy is cleared only when the move tween
        // completes.
        if(side == "Left")
        {
            interactable.transform.DOLocalMove(leftPlushPositionInBed, 0.2f).OnComplete(() =>
            {
                interactable.SetBusy(false);
            });

            interactable.View.transform.localRotation = Quaternion.Euler(leftPlushRotationInBed);
        }
        else if(side == "Right")
        {
            interactable.transform.DOLocalMove(rightPlushPositionInBed, 0.2f).OnComplete(() =>
            {
                interactable.SetBusy(false);
            });
            interactable.View.transform.localRotation = Quaternion.Euler(rightPlushRotationInBed);
        }

        isInBed = true;
    }

    private void Start()
    {
        interactable = GetComponent<Interactable>();

        // Captured once in Start, so ReleasePlush returns the plush to the parent it had at scene
        // start.
        oldParent = transform.parent;
    }
}
