/*
 * Moves a pillow onto a bed and throws it back off. SetPillowInBed reparents the pillow under the
 * bed view, freezes its physics, disables its colliders' interaction, snaps its scale and tilt and
 * tweens it into place. It stays busy until ReleasePillowOfBed restores its parent, colliders and
 * view and jumps it to a fixed local point. Physics resumes and busy clears when the jump lands.
 */
using UnityEngine;
using DG.Tweening;

public class Pillow : MonoBehaviour
{
	public int BedSpreadNum;

	private Interactable interactable;
	private Transform oldParent;

	private Vector3 pillowPositionInBed = new Vector3(0f, 0.835f, 0.59f);
	private Vector3 pillowRotationInBed = new Vector3(-25f, 0f, 0f);
	private Vector3 pillowScaleInBed = new Vector3(0.7f, 0.7f, 0.7f);

	private void Awake()
	{
		interactable = GetComponent<Interactable>();
		oldParent = transform.parent;
	}

	public void SetPillowInBed(Transform bedView)
	{
		interactable.SetBusy(true);

		// Replaces the parent captured in Awake with the current one.
		oldParent = transform.parent;
		transform.SetParent(bedView, true);

		interactable.Rigidbody.useGravity = false;
		interactable.Rigidbody.isKinematic = true;
		interactable.Rigidbody.velocity = Vector3.zero;

		interactable.BetweenInteractablesCollider.gameObject.SetActive(false);
		interactable.SurfaceCollider.isTrigger = true;

		interactable.TouchCollider.enabled = false;

		interactable.View.transform.localScale = pillowScaleInBed;
		interactable.transform.DOLocalMove(pillowPositionInBed, 0.2f);
		interactable.View.transform.localRotation = Quaternion.Euler(pillowRotationInBed);
	}

	public void ReleasePillowOfBed()
	{
		transform.SetParent(oldParent, true);
		interactable.Rigidbody.useGravity = false;

		interactable.BetweenInteractablesCollider.gameObject.SetActive(true);
		interactable.SurfaceCollider.isTrigger = false;

		interactable.TouchCollider.enabled = true;

		interactable.View.transform.localScale = Vector3.one;
		interactable.View.transform.localRotation = Quaternion.Euler(Vector3.zero);

		interactable.View.transform.DOScale(Vector3.one, 0.28f);
		interactable.View.transform.DOLocalRotate(interactable.DragAndDrop.GetViewInitialRotation(), 0.28f);

		// A single jump of height 1 over 0.4 s to a fixed point in the restored parent's local
		// space.
		interactable.transform.DOLocalJump(new Vector3(-2.8f, 2.62f, 3.25f), 1f, 1, 0.4f).OnComplete(() =>
		{
			// Physics resumes only after landing, so the tween alone drives the flight.
			interactable.Rigidbody.isKinematic = false;
			interactable.SetBusy(false);
		});
	}
}
