/*
 * Animates a bin lid from drag-and-drop callbacks. The lid opens while a disposable item is
 * dragged over the bin and closes when the item leaves. On drop, the item is disposed with a sound
 * and smoke above the bin. Open and close share one flag and two tweeners, so repeated hover calls
 * don't restart the animation and each move kills the one still running.
 */
using UnityEngine;
using DG.Tweening;

public class Bin : MonoBehaviour, IDragAndDropEvents
{
    public Transform BinTopView;
    public Vector3 BinTopRotationOpen;
    public Vector3 BinTopRotationClosed;
    public Vector3 BinTopPositionOpen;
    public Vector3 BinTopPositionClosed;

    /// <summary>
    /// Pixel offset added to the bin's screen y; for example, a bin at screen y 300 gets smoke at y
    /// 400.
    /// </summary>
    public int ParticlesPosition = 100;

    bool isGarbageBinOpen;
    Tweener moveTweener;
    Tweener rotateTweener;

    #region IDragAndDropEvents implementation

    public void OnDraggingOver(Interactable interactable)
    {
        // Items without a disposable component never open the lid.
        if(interactable.InteractableDisposable != null){
            OpenBin();
        }
    }

    public void OnDragExit(Interactable interactable)
    {
        if(interactable.InteractableDisposable != null){
            CloseBin();
        }
    }

    public bool OnDragEndedOverThis(Interactable interactable)
    {
        if(interactable.InteractableDisposable != null){
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnSmoke, ZenraNia.SoundKitChannel.SFX_CHANNEL);
            // The particle effect takes screen coordinates, so the bin's world position is
            // projected first.
            Vector3 fxPos = Camera.main.WorldToScreenPoint(transform.position);
            fxPos.y += ParticlesPosition;
            EffectsController.instance.ShowSmokeParticles(fxPos);
            interactable.InteractableDisposable.Dispose();
            CloseBin();
            // True tells the caller that the drop was consumed; anything non-disposable gets
            // false.
            return true;
        }

        return false;
    }



    #endregion

    void OpenBin(){
        if(!isGarbageBinOpen){
            isGarbageBinOpen = true;
            // Killing both tweens first stops an unfinished close from fighting the open on the
            // same transform.
            if(moveTweener != null){
                moveTweener.Kill();
            }
            if(rotateTweener != null){
                rotateTweener.Kill();
            }

            moveTweener = BinTopView.DOLocalMove(BinTopPositionOpen, .4f).SetEase(Ease.OutExpo);
            rotateTweener = BinTopView.DOLocalRotate(BinTopRotationOpen, .4f).SetEase(Ease.OutExpo);
        }
    }

    void CloseBin(){
        if(isGarbageBinOpen){
            isGarbageBinOpen = false;
            if(moveTweener != null){
                moveTweener.Kill();
            }
            if(rotateTweener != null){
                rotateTweener.Kill();
            }

            // Closing is faster than opening (0.3 s against 0.4 s) and uses in-out easing.
            moveTweener = BinTopView.DOLocalMove(BinTopPositionClosed, 0.3f).SetEase(Ease.InOutExpo);
            rotateTweener = BinTopView.DOLocalRotate(BinTopRotationClosed, 0.3f).SetEase(Ease.InOutExpo);
        }
    }
}
