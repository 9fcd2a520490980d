/*
 * Lets a toy float in a bath and leave it when dragged. SetToyInBath reparents the toy under the
 * given water transform, freezes its rigidbody, switches its colliders to trigger mode and tweens
 * it into the bath pose. While it is in the bath, Update bobs its view up and down each frame.
 * Dragging the toy while it is in the bath calls ReleaseToy, which returns it to the parent
 * captured in Start and restores its physics and colliders.
 */
using UnityEngine;
using DG.Tweening;

public class BathToy : MonoBehaviour, IWhileDragAndDropEvents
{
	private Interactable interactable;
	/// <summary>
	/// Controls both the bobbing in Update and the release on drag.
	/// </summary>
	private bool isInBath = false;
	private Transform oldParent;

	public Vector3 ToyPositionInBath = new Vector3(0.3f, 0.6f, -0.1f);
	public Vector3 toyRotationInBath = new Vector3(0f, 0f, 0f);
	public Vector3 toyScaleInBath = new Vector3(0.8f, 0.8f, 0.8f);
	

	public void OnDrag()
	{
		if(isInBath)
		{
			ReleaseToy();
		}
	}

	public void OnDrop()
	{
	}

	public void ReleaseToy()
	{
		transform.SetParent(oldParent);

		isInBath = false;

		// Clears the bob offset that Update left on the view.
		interactable.View.transform.localPosition = Vector3.zero;
		interactable.Rigidbody.isKinematic = false;

		interactable.BetweenInteractablesCollider.gameObject.SetActive(true);
		interactable.SurfaceCollider.isTrigger = false;
	}

	public void SetToyInBath(Transform waterView, Bathtub newBath)
	{
		interactable.SetBusy(true);

		transform.SetParent(waterView, true);

		interactable.Rigidbody.isKinematic = true;
		interactable.Rigidbody.velocity = Vector3.zero;

		interactable.BetweenInteractablesCollider.gameObject.SetActive(false);
		interactable.SurfaceCollider.isTrigger = true;

		// All three tweens last 0.3 s, and the interactable stays busy until the move tween
		// completes.
		interactable.View.transform.DOScale(toyScaleInBath, 0.3f).SetEase(Ease.OutQuad);
		interactable.View.transform.DOLocalRotate(toyRotationInBath, 0.3f).SetEase(Ease.OutQuad);
		interactable.transform.DOLocalMove(ToyPositionInBath, 0.3f).SetEase(Ease.OutQuad).OnComplete(() =>
		{
			interactable.SetBusy(false);
		});

		isInBath = true;
	}

	private void Start()
	{
		interactable = GetComponent<Interactable>();

		oldParent = transform.parent;
	}

	private void Update()
	{
		if(isInBath)
		{
			// The offset swings between -0.02 and 0.02 with a period of 2π/3, about 2.09 s.
			float y = 0.02f * Mathf.Cos(3f * Time.time);
			interactable.View.transform.localPosition = new Vector3(0f, y, 0f);
		}	
	}
}
