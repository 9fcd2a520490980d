/*
 * Starting a drag on this object pulls an interactable out of the ReceiverCluster unless the
 * cluster's owner door is closed. The touch collider's object is switched off during the handover
 * and switched back on by a DOTween sequence 0.3 seconds later.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class DragAndDropFromCluster : MonoBehaviour, IBeginDragHandler, IDragHandler
{
    public ReceiverCluster Cluster;
    private BoxCollider2D touchCollider;

    /// <summary>
    /// The body is empty, but the EventSystem picks its drag target by IDragHandler, so begin-drag
    /// events need this interface.
    /// </summary>
    void IDragHandler.OnDrag(PointerEventData eventData)
    {
    }

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        if (Cluster.OwnerDoor != null && !Cluster.OwnerDoor.GetIfDoorOpen())
            return;

        touchCollider.gameObject.SetActive(false);
        Cluster.ReleaseInteractableCluster(eventData);

        Sequence s = DOTween.Sequence();
        s.AppendInterval(0.3f);
        s.AppendCallback(() => { touchCollider.gameObject.SetActive(true); });
    }

    void Start()
    {
        touchCollider = GetComponent<BoxCollider2D>();
    }
}
