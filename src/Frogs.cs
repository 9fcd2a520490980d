/*
 * Makes one of three frogs squash and spring back on each tap, in turn; taps during an animation
 * are ignored.
 */
using ZenraNia;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class Frogs : MonoBehaviour, IPointerClickHandler
{
    public Transform[] FrogsView;
    bool isBusy;

    /// <summary>
    /// Counts accepted taps; numTap % 3 picks the frog, so taps 0, 1, 2, 3 go to frogs 0, 1, 2, 0.
    /// FrogsView needs at least three entries.
    /// </summary>
    int numTap;

    public void OnPointerClick(PointerEventData eventData)
    {
        if(isBusy){
            return;
        }

        isBusy = true;
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.FrogRibbit, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        EffectsController.instance.ShowTapParticles(eventData.position);

        FrogsView[numTap % 3].localScale = new Vector3(1.5f, 0.5f, 1.5f);
        FrogsView[numTap % 3].DOScale(Vector3.one, 0.7f)
            .SetEase(Ease.OutElastic)
            .OnComplete(() => {
                // The busy flag clears only when the 0.7 s bounce completes.
                isBusy = false;
        });

        numTap++;
    }
}
