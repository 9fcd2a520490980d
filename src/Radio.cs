/*
 * Cycles the music on click: each accepted click steps a station index through 0, 1, 2, squashes
 * the radio and turns its eye to the matching angle. Only when that turn finishes is the music
 * changed and the next click allowed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class Radio : MonoBehaviour, IPointerClickHandler {

    public Transform RadioView;
    public Transform RadioEye;
    /// <summary>
    /// Needs at least three entries, indexed by musicNumber.
    /// </summary>
    public Vector3[] EyesRotation;
    public GameObject TouchDetector;

    private bool isBusy;
    private int musicNumber;

    private void OnEyesMoved() {
        isBusy = false;
        SceneController.instance.ChangeMusic(musicNumber);
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData) {
        if (isBusy)
            return;
        isBusy = true;

        GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnTapSound, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        EffectsController.instance.ShowTapParticles(eventData.position);

        musicNumber++;
        if (musicNumber > 2)
            musicNumber = 0;

        RadioView.localScale = new Vector3(1.2f, 0.8f, 1);
        RadioView.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutElastic);
        RadioEye.DOLocalRotate(EyesRotation[musicNumber], 0.7f).SetEase(Ease.InOutBack).OnComplete(OnEyesMoved);
    }
}
