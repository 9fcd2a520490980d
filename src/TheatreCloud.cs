/*
 * Makes the cloud wobble when tapped: a tap sound, then seven rotation tweens that swing it around
 * z with shrinking angles (15, -12, 10, -7, 4, -2, 0 degrees). Each tween's delay equals the end
 * time of the one before, so they play one after another over 2.5 s, and isAnimating ignores taps
 * until the last finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class TheatreCloud : MonoBehaviour, IPointerClickHandler
{
    #region Class Attributes
    public AudioClip OnTapSound;
    private bool isAnimating;
    #endregion

    #region IPointerClick Implementation

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if (isAnimating) return;

        isAnimating = true;

        GameManager.instance.soundKit.PlayClip(OnTapSound, ZenraNia.SoundKitChannel.SFX_CHANNEL);


        // Delays and durations line up: 0.2 s, then 0.4 s steps starting at 0.2, 0.6, 1.0, 1.4 and
        // 1.8 s, then 0.3 s from 2.2 s.
        transform.DOLocalRotate(new Vector3(0, 0, 15), 0.2f).SetEase(Ease.OutQuad);

        transform.DOLocalRotate(new Vector3(0, 0, -12), 0.4f).SetEase(Ease.InOutQuad).SetDelay(0.2f);
        transform.DOLocalRotate(new Vector3(0, 0, 10), 0.4f).SetEase(Ease.InOutQuad).SetDelay(0.6f);
        transform.DOLocalRotate(new Vector3(0, 0, -7), 0.4f).SetEase(Ease.InOutQuad).SetDelay(1f);
        transform.DOLocalRotate(new Vector3(0, 0, 4), 0.4f).SetEase(Ease.InOutQuad).SetDelay(1.4f);
        transform.DOLocalRotate(new Vector3(0, 0, -2), 0.4f).SetEase(Ease.InOutQuad).SetDelay(1.8f);
        transform.DOLocalRotate(Vector3.zero, 0.3f).SetEase(Ease.InOutQuad).SetDelay(2.2f).OnComplete(() => { isAnimating = false; });
    }

    #endregion
}
