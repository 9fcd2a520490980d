/*
 * Animates an interactable's view between a drag pose and a rest pose with DOTween. Each pose
 * change first kills the running tweens, then tweens scale and local rotation to that pose's
 * values and local position back to zero, all over 0.2 seconds with OutQuad easing. When no
 * transform is assigned, Start falls back to the View of the Interactable on the same object.
 */
using DG.Tweening;
using UnityEngine;

public class ChangeTransformOnDrag : MonoBehaviour
{
    public Transform InteractableViewTransform;
    public Vector3 ScaleOnStartDrag = Vector3.one;
    public Vector3 RotationOnStartDrag = Vector3.zero;
    public Vector3 ScaleOnEndDrag = Vector3.one;
    public Vector3 RotationOnEndDrag = Vector3.zero;

    private Tween scaleTween;
    private Tween rotateTween;
    private Tween moveTween;

    /// <summary>
    /// Each stored tween is checked for null, because nothing has been started before the first
    /// drag.
    /// </summary>
    public void RemoveTweeners()
    {
        if (scaleTween != null)
        {
            scaleTween.Kill();
        }

        if (rotateTween != null)
        {
            rotateTween.Kill();
        }

        if (moveTween != null)
        {
            moveTween.Kill();
        }
    }

    public void ChangeTransformOnStartDrag()
    {
        RemoveTweeners();
        scaleTween = InteractableViewTransform.DOScale(ScaleOnStartDrag, 0.2f).SetEase(Ease.OutQuad);
        rotateTween = InteractableViewTransform.DOLocalRotate(RotationOnStartDrag, 0.2f).SetEase(Ease.OutQuad);
        // Both poses move the view back to local zero, so it re-centres on its parent however it
        // was offset.
        moveTween = InteractableViewTransform.DOLocalMove(Vector3.zero, 0.2f).SetEase(Ease.OutQuad);
    }

    public void ChangeTransformOnEndDrag()
    {
        RemoveTweeners();
        scaleTween = InteractableViewTransform.DOScale(ScaleOnEndDrag, 0.2f).SetEase(Ease.OutQuad);
        rotateTween = InteractableViewTransform.DOLocalRotate(RotationOnEndDrag, 0.2f).SetEase(Ease.OutQuad);
        moveTween = InteractableViewTransform.DOLocalMove(Vector3.zero, 0.2f).SetEase(Ease.OutQuad);
    }

    void Start()
    {
        if (InteractableViewTransform == null)
        {
            // An empty field needs an Interactable on this object, or this lookup fails.
            InteractableViewTransform = GetComponent<Interactable>().View.transform;
        }
    }
}
