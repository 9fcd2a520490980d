/*
 * Rocks a seat while a character sits on it, and switches its animal model on tap. A capture tilts
 * the view to +10° on z, then a looping yoyo swings it between +10° and −10°. At each half-swing
 * it checks for a sitter; once none remains the loop is killed and its kill callback returns the
 * view to 0°. The start and end steps each kill any start or end tween still running, so a new
 * capture interrupts a return in progress.
 */
using DG.Tweening;
using UnityEngine;

public class Rocker : MonoBehaviour, ICaptureCharacterEvents
{
    public Transform RockerView;

    public GameObject RockerGiraffe;

    public GameObject RockerZebra;

    private const float balanceDir = 10.0f;

    private Tween startBalanceTween;

    private Tween balancingTween;

    private Tween endBalanceTween;

    private Interactable characterSitted;

    private bool isShowingGiraffe = true;

    public bool OnOtherInteractableCaptured(Interactable interactable)
    {
        return false;
    }

    public void OnDragWithoutCapturedCharacter(Interactable ineractable)
    {
    }

    public void OnCharacterCaptured(Interactable interactable)
    {
        characterSitted = interactable;
        StartBalance();
    }

    public void OnCharacterReleased(Interactable interactable)
    {
        characterSitted = null;
    }

    public void OnTouchDetectorTap(Interactable interactable)
    {
        isShowingGiraffe = !isShowingGiraffe;
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnTapSound, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        // The particles are placed 50 pixels above the rocker's screen position.
        Vector3 particlesPosition = Camera.main.WorldToScreenPoint(transform.position);
        particlesPosition.y += 50.0f;
        EffectsController.instance.ShowTapParticles(particlesPosition);
        RockerGiraffe.SetActive(isShowingGiraffe);
        RockerZebra.SetActive(!isShowingGiraffe);
    }

    private void StartBalance()
    {
        if (startBalanceTween != null)
        {
            startBalanceTween.Kill();
            startBalanceTween = null;
        }
        if (endBalanceTween != null)
        {
            endBalanceTween.Kill();
            endBalanceTween = null;
        }
        // The y angle stays at 330 in every tween, so only the z tilt changes.
        startBalanceTween = RockerView.DOLocalRotate(new Vector3(0.0f, 330.0f, balanceDir), 0.3f).OnComplete(KeepBalance);
    }

    private void KeepBalance()
    {
        if (balancingTween != null)
        {
            balancingTween.Kill();
            balancingTween = null;
        }
        // A loop count of -1 with Yoyo repeats forever; killing the tween from
        // CheckIfPlayerIsSitted fires OnKill and so EndBalance.
        balancingTween = RockerView.DOLocalRotate(new Vector3(0.0f, 330.0f, -balanceDir), 0.4666666f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo).OnStepComplete(CheckIfPlayerIsSitted).OnKill(EndBalance);
    }

    private void CheckIfPlayerIsSitted()
    {
        // Unity's object test treats a missing or destroyed sitter as absent.
        if (!characterSitted)
        {
            if (balancingTween != null)
            {
                balancingTween.Kill();
                return;
            }
        }
    }

    private void EndBalance()
    {
        if (startBalanceTween != null)
        {
            startBalanceTween.Kill();
            startBalanceTween = null;
        }
        if (endBalanceTween != null)
        {
            endBalanceTween.Kill();
            endBalanceTween = null;
        }
        endBalanceTween = RockerView.DOLocalRotate(new Vector3(0.0f, 330.0f, 0.0f), 0.5f);
    }

    private void Start()
    {
        RockerZebra.SetActive(false);
        isShowingGiraffe = true;
    }
}
