/*
 * Wobbles a star when it is tapped: tap particles and a sound, then four rotations about z chained
 * by delays. isAnimating stays true until the last one ends, so taps during the wobble are
 * ignored.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class FrontyardStar : MonoBehaviour, IPointerClickHandler
{
    public Transform StarView;

    public bool isAnimating;

    private Vector3 starRotLeft = new Vector3(0.0f, 0.0f, 30.0f);

    private Vector3 starRotRight = new Vector3(0.0f, 0.0f, -30.0f);

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if (isAnimating) return;
        EffectsController.instance.ShowTapParticles(eventData.position);
        isAnimating = true;
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnTapSound, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        StarView.DOLocalRotate(starRotLeft, 0.5f).SetEase(Ease.OutQuad);
        StarView.DOLocalRotate(starRotRight, 1.0f).SetEase(Ease.InOutQuad).SetDelay(0.5f);
        // The delays chain the tweens: +30° by 0.5 s, −30° by 1.5 s, +15° by 2.5 s, and back to 0°
        // by 3.5 s.
        StarView.DOLocalRotate(starRotLeft * 0.5f, 1.0f).SetEase(Ease.InOutQuad).SetDelay(1.5f);
        StarView.DOLocalRotate(Vector3.zero, 1.0f).SetEase(Ease.InOutQuad).SetDelay(2.5f).OnComplete(() => {
            isAnimating = false;
        });
    }
}
