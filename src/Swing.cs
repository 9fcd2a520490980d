/*
 * Swings a seat back and forth on tap, making the seated character smile while it moves. Taps are
 * ignored while isBalancing is set, and EndBalance clears it when the last rotation completes. The
 * character reference comes from the capture callbacks and may be null; in that case only the seat
 * moves.
 */
using DG.Tweening;
using UnityEngine;

public class Swing : MonoBehaviour, ICaptureCharacterEvents
{
    public CaptureCharacter CaptureCharacter;

    public Transform SwingSeat;

    private const float timeToBalance = 1.0f;

    private const float balanceAngle = 40.0f;

    private bool isBalancing;

    private Interactable characterOnSwing;

    public bool OnOtherInteractableCaptured(Interactable interactable)
    {
        return false;
    }

    public void OnDragWithoutCapturedCharacter(Interactable ineractable)
    {
    }

    public void OnCharacterCaptured(Interactable interactable)
    {
        characterOnSwing = interactable;
    }

    public void OnCharacterReleased(Interactable interactable)
    {
        characterOnSwing = null;
    }

    public void OnTouchDetectorTap(Interactable interactable)
    {
        if (isBalancing) return;
        isBalancing = true;
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnTapSound, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        // Tap particles appear 50 pixels above the swing's screen position.
        Vector3 particlesPosition = Camera.main.WorldToScreenPoint(transform.position);
        particlesPosition.y += 50.0f;
        EffectsController.instance.ShowTapParticles(particlesPosition);
        StartBalance();
    }

    private void StartBalance()
    {
        if (characterOnSwing != null)
        {
            characterOnSwing.InteractableCharacter.CharacterPose.ShowEyesSmile();
            characterOnSwing.InteractableCharacter.CharacterPose.SetMouthVisible(true);
        }
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.KidHappy, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        // Delays chain seven tweens on the x axis: −40° by 0.5 s, +40° by 1.5 s, −40° by 2.5 s,
        // +40° by 3.5 s, −20° by 4.5 s, +20° by 5.3 s, then 0° by 6.0 s.
        SwingSeat.DOLocalRotate(new Vector3(-balanceAngle, 0.0f, 0.0f), 0.5f).SetDelay(0.0f).SetEase(Ease.OutQuad);
        SwingSeat.DOLocalRotate(new Vector3(balanceAngle, 0.0f, 0.0f), 1.0f).SetDelay(0.5f).SetEase(Ease.InOutQuad);
        SwingSeat.DOLocalRotate(new Vector3(-balanceAngle, 0.0f, 0.0f), 1.0f).SetDelay(1.5f).SetEase(Ease.InOutQuad);
        SwingSeat.DOLocalRotate(new Vector3(balanceAngle, 0.0f, 0.0f), 1.0f).SetDelay(2.5f).SetEase(Ease.InOutQuad);
        SwingSeat.DOLocalRotate(new Vector3(-balanceAngle / 2.0f, 0.0f, 0.0f), 1.0f).SetDelay(3.5f).SetEase(Ease.InOutQuad);
        SwingSeat.DOLocalRotate(new Vector3(balanceAngle / 2.0f, 0.0f, 0.0f), 0.8f).SetDelay(4.5f).SetEase(Ease.InOutQuad);
        // Only this final tween calls EndBalance, which restores the normal eyes and hides the
        // mouth.
        SwingSeat.DOLocalRotate(new Vector3(0.0f, 0.0f, 0.0f), 0.7f).SetDelay(5.3f).SetEase(Ease.InOutSine, 6.0f, 1.0f).OnComplete(EndBalance);
    }

    private void EndBalance()
    {
        if (characterOnSwing != null)
        {
            characterOnSwing.InteractableCharacter.CharacterPose.ShowEyesNormal();
            characterOnSwing.InteractableCharacter.CharacterPose.SetMouthVisible(false);
        }
        isBalancing = false;
    }
}
