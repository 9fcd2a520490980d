/*
 * Moves an interactable into and out of a ReceiverCluster's group. Collecting marks the
 * interactable busy, freezes its physics and disables its colliders and trigger. It then parents
 * the interactable under the cluster group and tweens it to the given slot, clearing busy when the
 * move ends. Releasing turns the colliders back on, parents the interactable to the current room
 * and hands the ongoing pointer to its touch collider so the drag carries on.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class InteractableCluster : MonoBehaviour
{
    public bool IsInCluster { get; private set; }
    public ReceiverCluster ParentCluster;

    public bool SetAsFirstSiblingWhenCollected = true;
    
    private Interactable interactable;
    private Tweener positionTweener;
    private Tweener scaleTweener;

    public void AddInteractableToCluster()
    {
        ParentCluster.CollectInteractableCluster(this, false);
    }

    public void CollectInCluster(Vector3 position, Vector3 rotation)
    {
        // Fetched again here in case this runs before Awake has.
        if (interactable == null)
        {
            interactable = GetComponent<Interactable>();
        }

        IsInCluster = true;
        interactable.SetBusy(true);
        interactable.Rigidbody.useGravity = false;
        interactable.Rigidbody.velocity = Vector3.zero;
        interactable.Rigidbody.isKinematic = true;
        interactable.SurfaceCollider.enabled = false;
        interactable.BetweenInteractablesTrigger.enabled = false;
        interactable.BetweenInteractablesTrigger.enabled = false;
        interactable.TouchCollider.enabled = false;
        interactable.transform.SetParent(ParentCluster.ClusterGroup);
        interactable.transform.localRotation = Quaternion.identity;
        if (SetAsFirstSiblingWhenCollected)
        {
            interactable.transform.SetAsFirstSibling();
        }
        
        // Earlier tweens are killed so that collecting again mid-flight does not let an old
        // OnComplete clear busy too early.
        if (positionTweener != null)
        {
            positionTweener.Kill();
        }

        if (scaleTweener != null)
        {
            scaleTweener.Kill();
        }

        // The root rotation was reset above, so the slot's rotation is applied to the view alone.
        interactable.View.transform.localRotation = Quaternion.Euler(rotation);
        
        positionTweener = interactable.transform.DOLocalMove(position, 0.2f).SetEase(Ease.InOutQuad).OnComplete(() => { interactable.SetBusy(false); });
        scaleTweener = interactable.View.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.InOutQuad);
    }

    public void ReleaseFromCluster(PointerEventData eventData)
    {
        IsInCluster = false;
        interactable.Rigidbody.useGravity = false;
        interactable.Rigidbody.isKinematic = false;
        interactable.SurfaceCollider.enabled = true;
        interactable.BetweenInteractablesTrigger.enabled = true;
        interactable.BetweenInteractablesTrigger.enabled = true;
        interactable.TouchCollider.enabled = true;
        interactable.transform.SetParent(SceneController.instance.GetActualRoom().transform);
        // This comes after the touch collider is turned back on, because the pointer is handed to
        // that collider's object.
        InteractableDragAndDrop.TransferTouch(eventData, interactable.TouchCollider.gameObject);
    }

    void Awake()
    {
        interactable = GetComponent<Interactable>();
    }
}
