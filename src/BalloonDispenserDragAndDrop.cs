/*
 * Starting a drag plays the drag sound, deactivates this object (which holds the touch collider)
 * and has the receiver release its top balloon with the same pointer. A DOTween sequence
 * reactivates the object two seconds later.
 */
using ZenraNia;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class BalloonDispenserDragAndDrop : MonoBehaviour, IBeginDragHandler, IDragHandler
{
    public BalloonReceiver BalloonDispenser;
    BoxCollider2D touchCollider;

    /// <summary>
    /// Left empty, but Unity's event system sends OnBeginDrag only to an object that also handles
    /// drags.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnDrag, SoundKitChannel.SFX_CHANNEL);
        touchCollider.gameObject.SetActive(false);
        BalloonDispenser.ReleaseInteractableCluster(eventData);

        DOTween.Sequence().
        AppendInterval(2).
        AppendCallback(() => { touchCollider.gameObject.SetActive(true); });
    }

    private void Start()
    {
        touchCollider = GetComponent<BoxCollider2D>();
    }
}
