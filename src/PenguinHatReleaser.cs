/*
 * Forwards the start of a drag on this object to PenguinHatReceiver.ReleaseHat along with the
 * pointer event.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PenguinHatReleaser : MonoBehaviour, IBeginDragHandler, IDragHandler
{
	public PenguinHatReceiver PenguinHatReceiver;

	public void OnDrag(PointerEventData eventData)
	{

	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		PenguinHatReceiver.ReleaseHat(eventData);
	}
}
