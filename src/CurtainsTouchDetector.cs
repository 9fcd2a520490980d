/*
 * Reports horizontal drags to the curtains one step at a time. Each event projects the pointer
 * into world space at the depth of the object first hit. The change in world x since the previous
 * event goes to the left or right curtain, as chosen by the side flags.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CurtainsTouchDetector : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
	public Curtains curtains;
	public bool isLeftSide;
    public bool isRightSide;
	
	private float delta;

	public void OnBeginDrag(PointerEventData eventData)
	{
		float zPos;
		zPos = eventData.pointerPressRaycast.worldPosition.z - Camera.main.transform.position.z;
		Vector3 wp = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, zPos));
		// delta holds the last world x, not a difference, and the first OnDrag measures from here.
		delta = wp.x;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
	}

	public void OnDrag(PointerEventData eventData)
	{
		float zPos;
		zPos = eventData.pointerPressRaycast.worldPosition.z - Camera.main.transform.position.z;
		Vector3 wp = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, zPos));

		// isLeftSide takes precedence, and with neither flag set the drag is ignored.
		if (isLeftSide) 
		{
			curtains.OnLeftCurtainTouchDown (wp.x - delta);
		}
        else if (isRightSide)
        {
            curtains.OnRightCurtainTouchDown(wp.x - delta);
        }

		// Storing the new x makes each call incremental, so the steps add up to the whole drag.
		delta = wp.x;
    }
}
