/*
 * Lets a penguin wear one sleep hat. When a HAT_SLEEP interactable is dropped on the penguin and
 * no hat is worn, the hat is parented under PenguinView and its scale and rotation are reset. It
 * is set at a fixed height, its physics is frozen, its surface collider becomes a trigger, its
 * touch is disabled and PenguinHatReleaser is activated. Starting a drag on the releaser calls
 * ReleaseHat, which restores the hat's parent, colliders and physics and hands the pointer event
 * to the hat. Start puts HatWearedOnStart on the penguin.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class PenguinHatReceiver : MonoBehaviour, IDragAndDropEvents
{
	public Transform PenguinView;
	public Interactable HatWearedOnStart;
	public PenguinHatReleaser PenguinHatReleaser;

	private Transform oldParent;
	private Interactable hat;

	public void OnDraggingOver(Interactable interactable)
	{
		
	}
	public void OnDragExit(Interactable interactable)
	{
	}

	public bool OnDragEndedOverThis(Interactable interactable)
	{
		// A second hat, or any other type, is refused by returning false.
		if(interactable.InteractableType == InteractableType.HAT_SLEEP && hat == null)
		{
			hat = interactable;
			hat.SetBusy(true);
			oldParent = hat.transform.parent;
			hat.transform.SetParent(PenguinView);
			PenguinHatReleaser.gameObject.SetActive(true);

			hat.transform.localScale = Vector3.one;
			hat.View.transform.localScale = Vector3.one;

			hat.transform.localPosition = new Vector3(0f, 0.396f, 0f);
			hat.View.transform.localRotation = Quaternion.identity;
			hat.transform.localRotation = Quaternion.identity;

			hat.Rigidbody.isKinematic = true;
			hat.Rigidbody.useGravity = false;
			hat.Rigidbody.velocity = Vector3.zero;

			hat.BetweenInteractablesCollider.gameObject.SetActive(false);
			hat.SurfaceCollider.isTrigger = true;

			// The worn hat can't be touched directly, and the releaser object takes the drag
			// instead.
			hat.TouchCollider.enabled = false;

			return true;
		}

		return false;
	}

	public void ReleaseHat(PointerEventData eventData)
	{
		if(hat != null)
		{
			hat.SetBusy(false);
			hat.transform.SetParent(oldParent);

			PenguinHatReleaser.gameObject.SetActive(false);

			hat.transform.localRotation = Quaternion.identity;
			hat.View.transform.localRotation = Quaternion.identity;
			hat.View.transform.localScale = Vector3.one;

			hat.Rigidbody.isKinematic = false;
			// Gravity stays off after release, just as it was while the hat was worn.
			hat.Rigidbody.useGravity = false;

			hat.BetweenInteractablesCollider.gameObject.SetActive(true);
			hat.SurfaceCollider.isTrigger = false;

			hat.TouchCollider.enabled = true;

			// Hands the current pointer event to the hat's touch collider object.
			InteractableDragAndDrop.TransferTouch(eventData, hat.TouchCollider.gameObject);

			hat = null;
		}
	}

	private void Start()
	{
		// The result is ignored, and if HatWearedOnStart is not a sleep hat the penguin starts
		// bare.
		OnDragEndedOverThis(HatWearedOnStart);
	}
}
