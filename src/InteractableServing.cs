using UnityEngine;
using DG.Tweening;

// Servable script
//	Manages the animation and logic when the interactable is being dragged over a character or parent.
//	Implements the interface WhileDragAndDropEvents, that receives messages when the interactable is
//	picked up or droped. Nothing is done on OnDrag(), and OnDrop() cancels the servicing animation.
//
//	ShowServingTransition() starts the animation and executes the tweeners with the corresponding direction,
//	setting the state to busy while serving. CancelServingTransition() cancels the servicing animation.
//
//	The interactable should show content and check if it has been eaten by the character or the parent,
//	so the servicing logic can be controlled outside of this module.

public class InteractableServing : MonoBehaviour, IWhileDragAndDropEvents
{
	/// <summary>
	/// Read elsewhere; nothing in this class changes it.
	/// </summary>
	public bool HasContent = true;							// indicates if the interactable is completed with its content
	public int RefillType;
	public bool IsBusy;

	private Interactable interactable;
	private Vector3 servingRotation = new Vector3(0, 0, 90);

    private Tweener initRotationTweener;					// tweener for the initial animation
    private Tweener finalRotationTweener;					// tweener for the corrector animation to be applied if the serving is correct (process successfuly)
    private Tweener initMoveTweener;						// tweener for the initial animation
    private Tweener finalMoveTweener;						// tweener for the corrector animation to be applied if the serving is correct (process successfuly)

    void IWhileDragAndDropEvents.OnDrag()
    {

    }

    void IWhileDragAndDropEvents.OnDrop()
    {
        CancelServingTransition();
    }

	/// <summary>
	/// Shows the servicing transition using tweeners for the animation. 
	/// </summary>
    public void ShowServingTransition()
    {
        // Ignores new requests until the current animation's final rotation completes or it is
        // cancelled.
        if (IsBusy)
            return;

        IsBusy = true;

		// Tilts the view 90 degrees on Z and raises it half a unit over 0.2 s.
		initRotationTweener = interactable.View.transform.DOLocalRotate(servingRotation, 0.2f, RotateMode.Fast).SetEase(Ease.InOutQuad);
		initMoveTweener = interactable.View.transform.DOLocalMove(new Vector3(0, 0.5f, 0), 0.2f, false).SetEase(Ease.InOutQuad);

        // After a 0.4 s delay the view returns upright and centred over 0.4 s, so the whole pour
        // lasts 0.8 s. IsBusy is released when the rotation completes.
        finalRotationTweener = interactable.View.transform.DOLocalRotate(Vector3.zero, 0.4f, RotateMode.Fast).SetEase(Ease.InOutQuad).SetDelay(0.4f).OnComplete(() =>
	    {
		    IsBusy = false;
	    });
        finalMoveTweener = interactable.View.transform.DOLocalMove(Vector3.zero, 0.4f, false).SetEase(Ease.InOutQuad).SetDelay(0.4f);
    }

	/// <summary>
	/// Cancels the servicing transition ending the animation of the tweeners if necessary.
	/// </summary>
    public void CancelServingTransition()
    {
        // Killed tweens do not fire OnComplete, so BackToIdleState must clear IsBusy itself.
        if (initRotationTweener != null)
        {
            initRotationTweener.Kill();
            initRotationTweener = null;
        }

        if (finalRotationTweener != null)
        {
            finalRotationTweener.Kill();
            finalRotationTweener = null;
        }

        if (initMoveTweener != null)
        {
            initMoveTweener.Kill();
            initMoveTweener = null;
        }

        if (finalMoveTweener != null)
        {
            finalMoveTweener.Kill();
            finalMoveTweener = null;
        }

        BackToIdleState();
	}
	
	/// <summary>
	/// Puts the interactable back to idle state.
	/// </summary>
    private void BackToIdleState()
    {
        // Position and rotation are reset, so a pour cancelled mid-tilt leaves the view upright.
        if (IsBusy)
        {
        	IsBusy = false;

            interactable.View.transform.localPosition = Vector3.zero;
            interactable.View.transform.localRotation = Quaternion.identity;
        }
    }

    private void Start()
    {
        interactable = this.GetComponent<Interactable>();
    }
}

public interface IServingEvents
{
    void OnServedContent();
}
