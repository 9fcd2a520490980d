/*
 * Makes a tree react to taps and to dropped items: the foliage shakes, leaves fall and a bird pops
 * up. A dropped item is hidden in the crown and thrown out 0.3 s later. isBusy is set when the
 * bird appears and cleared when its wing flap ends after 3 s, and both entry points refuse to
 * start while it is set. The captured item stays frozen and busy until ThrowInteractable hands it
 * back to physics.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class Frontyard_Tree : MonoBehaviour, IDragAndDropEvents, IPointerClickHandler
{
    public GameObject TouchDetector;

    public Transform BirdView;

    public Transform BirdLeftWing;

    public Transform BirdRightWing;

    public Transform FolliageC;

    public Transform FolliageR;

    public Transform FolliageL;

    public GameObject FallingLeaves;

    /// <summary>
    /// Offset from the centre foliage where a caught item is parked before it is thrown.
    /// </summary>
    private Vector3 interactableHiddenPosition = new Vector3(1.0f, 0.0f, 0.0f);

    private Vector3 birdExitScale = new Vector3(1.5f, 1.5f, 1.5f);

    private Interactable capturedInteractable;

    private bool isBusy;

    public void OnDraggingOver(Interactable interactable)
    {
    }

    public void OnDragExit(Interactable interactable)
    {
    }

    /// <summary>
    /// Buckets, balloons and characters are refused, and so is any drop while the bird is out;
    /// returns true only when the item is captured.
    /// </summary>
    public bool OnDragEndedOverThis(Interactable interactable)
    {
        if (interactable.InteractableType == InteractableType.BUCKET) return false;
        if (interactable.InteractableType == InteractableType.BALLOON) return false;
        if (interactable.InteractableCharacter != null) return false;
        if (isBusy) return false;
        capturedInteractable = interactable;
        capturedInteractable.SetBusy(true);
        capturedInteractable.Rigidbody.isKinematic = true;
        capturedInteractable.Rigidbody.useGravity = false;
        capturedInteractable.transform.position = FolliageC.transform.position + interactableHiddenPosition;
        TrembleTree();
        ShowSingingBird();
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(0.3f);
        // The item stays parked for 0.3 s while the tree shakes, then it is thrown.
        sequence.AppendCallback(ThrowInteractable);
        return true;
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if (isBusy) return;
        EffectsController.instance.ShowTapParticles(eventData.position);
        TrembleTree();
        ShowSingingBird();
    }

    private void TrembleTree()
    {
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnTreeTremble, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        // Switching the leaves off before switching them on reactivates the object even if it is
        // still active from an earlier shake, so its enable behaviour runs again.
        FallingLeaves.SetActive(false);

        // Each foliage part jumps to a squashed or shifted pose in 0.1 s, then springs back with
        // an elastic ease over 0.7 s.
        FolliageC.DOScale(new Vector3(1.1f, 0.9f, 1.0f), 0.1f);
        FolliageC.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.7f).SetEase(Ease.OutElastic).SetDelay(0.1f);

        FolliageR.DOLocalMove(new Vector3(1.76f, 0.26f, -0.3f), 0.1f);
        FolliageR.DOLocalMove(new Vector3(1.5f, 0.44f, -0.3f), 0.7f).SetEase(Ease.OutElastic).SetDelay(0.1f);

        FolliageL.DOLocalMove(new Vector3(-0.94f, 0.67f, -1.48f), 0.1f);
        FolliageL.DOLocalMove(new Vector3(-0.6f, 1.0f, -1.48f), 0.7f).SetEase(Ease.OutElastic).SetDelay(0.1f);

        FallingLeaves.SetActive(true);

    }

    private void ThrowInteractable()
    {
        float random = Random.Range(-0.1f, 0.1f);
        
        // Only z keeps the negated direction; x and y are replaced. With n the normalized local
        // position and random = 0.05, the force is (2.05, 1.55, −n.z + 0.05) × 120.
        Vector3 fallDirection = -capturedInteractable.transform.localPosition.normalized;
        fallDirection.x = 2.0f + random;
        fallDirection.y = 1.5f + random;
        fallDirection.z += random;

        // Shifts the item 2 units toward negative z before it is released.
        capturedInteractable.transform.position = capturedInteractable.transform.position - new Vector3(0.0f, 0.0f, 2.0f);
        capturedInteractable.SetBusy(false);
        capturedInteractable.Rigidbody.isKinematic = false;
        capturedInteractable.Rigidbody.useGravity = true;
        capturedInteractable.Rigidbody.AddForce(fallDirection * 120.0f);
    }

    private void ShowSingingBird()
    {
        isBusy = true;
        BirdView.gameObject.SetActive(true);
        BirdView.DOScale(birdExitScale, 0.4f).SetDelay(0.4f).SetEase(Ease.OutBack).OnStart(()  => {
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnBirdAppears, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        });
        BirdView.DOScale(Vector3.one, 0.1f).SetDelay(2.0f).OnComplete(() =>
        {
            BirdView.gameObject.SetActive(false);
        });

        // With the Flash ease the overshoot argument counts the flashes; 6 is even, so the bird
        // bobs and ends back at its starting height.
        BirdView.DOLocalMoveY(2.68f, 2.5f).SetEase(Ease.InOutFlash, 6.0f, 0.0f);
        Vector3 leftInitialEuler = new Vector3(0.0f, 0.0f, 45.0f);
        Vector3 rightInitialEuler = new Vector3(0.0f, 0.0f, -45.0f);
        BirdLeftWing.DOLocalRotate(-leftInitialEuler, 3.0f).SetEase(Ease.InOutFlash, 40.0f, 0.0f);
        // This 3 s tween outlasts the bird's other tweens, so its completion is what clears
        // isBusy.
        BirdRightWing.DOLocalRotate(-rightInitialEuler, 3.0f).SetEase(Ease.InOutFlash, 40.0f, 0.0f).OnComplete(() => 
        {
            isBusy = false;
        });
    }

    private void Start()
    {
        BirdView.gameObject.SetActive(false);
        FallingLeaves.SetActive(false);
    }
}
