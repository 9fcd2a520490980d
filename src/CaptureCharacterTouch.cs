/*
 * Relays input on the capture touch detector. A drag starting on it releases the held character or
 * reports a drag with nobody held, and a click forwards a tap.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CaptureCharacterTouch : MonoBehaviour, IBeginDragHandler, IDragHandler, IPointerClickHandler
{
    public CaptureCharacter CaptureCharacter;

    private BoxCollider2D touchCollider;

    void IDragHandler.OnDrag(PointerEventData eventData)
    {

    }

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        if (CaptureCharacter.IsSomeoneCaptured == true)
        {
            CaptureCharacter.ReleaseCapturedCharacter(eventData);
        }
        else
        {

            CaptureCharacter.OnDragWithoudCapturedCharacter(eventData);
        }
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        CaptureCharacter.OnTouchDetectorTap();
    }

    /// <summary>
    /// Keeps the detector level in world space while its collider is on, whatever its parent does.
    /// </summary>
    private void Update ()
    {
        if (touchCollider.enabled == true)
        {
            transform.rotation = Quaternion.identity; 
        }
    }

    private void Awake ()
    {
        touchCollider = GetComponent<BoxCollider2D>();
    }
}
