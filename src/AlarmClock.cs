/*
 * Plays a one-off reaction when the alarm clock is tapped: a tap sound, tap particles, the
 * "AlarmClock" animator state, then a second alarm sound after 0.2 s. isBusy ignores further taps
 * until a 2 s interval after that sound has passed, so the whole reaction locks input for about
 * 2.2 s.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class AlarmClock : MonoBehaviour, IPointerClickHandler
{
    #region References
    public Animator Animator;
    public GameObject TouchDetector;
    #endregion

    #region Class Attributes
    private bool isBusy;
    #endregion

    #region IPointer Implementation

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        // A tap during the running reaction is dropped, not queued; the flag is cleared only by
        // the last callback of the sequence below.
        if (isBusy) return;

        isBusy = true;

        GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnTapSound, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        EffectsController.instance.ShowTapParticles(eventData.position);
        Animator.Play("AlarmClock");


        // The sequence starts on its own, without an explicit Play. Timeline: wait 0.2 s, play the
        // alarm sound, wait 2 s, then allow taps again.
        Sequence mySequence = DOTween.Sequence();

        mySequence.AppendInterval(0.2f);
        mySequence.AppendCallback(() => 
        {
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnTapAlarmClock, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        });
        mySequence.AppendInterval(2);
        mySequence.AppendCallback(() => { isBusy = false; });
    }

    #endregion
}
