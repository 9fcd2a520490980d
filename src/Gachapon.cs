/*
 * Dispenses balls from a fixed group of children in turn. Each accepted tap removes the previously
 * released ball with smoke, respawns the next child, pushes it with a fixed force and advances an
 * index that wraps to zero. Start hides every ball first. The busy flag clears only when the
 * elastic scale-back tween completes, so taps are ignored for 0.7 seconds after each one.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class Gachapon : MonoBehaviour {

    public GameObject TouchDetector;
    public Transform GachaponView;
    public Transform GachaponBallsGroup;

    private bool isBusy;
    private int ballNumber;
    private Interactable releasedBall;

    private Vector3 ballForce = new Vector3(100, 100, -100);

    public void OnTap(BaseEventData eventData) {
        if (isBusy)
            return;
        isBusy = true;

        GameManager.instance.soundKit.PlayClip(SceneSound.instance.GenericButton, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        // Tap particles need a screen position, so they are skipped when the event is not
        // pointer-based.
        PointerEventData ptEventData = eventData as PointerEventData;
        if(ptEventData != null)
            EffectsController.instance.ShowTapParticles(ptEventData.position);

        // Only one ball stays out at a time, because the previous one is removed before the next
        // spawns.
        if (releasedBall != null) {
            Vector3 ballPos = Camera.main.WorldToScreenPoint(releasedBall.transform.position);
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnSmoke, ZenraNia.SoundKitChannel.SFX_CHANNEL);
            EffectsController.instance.ShowSmokeParticles(ballPos);
            releasedBall.Die();
        }

        GachaponView.localScale = new Vector3(1.2f, 0.8f, 1.2f);
        GachaponView.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutElastic).OnComplete(() => {
            isBusy = false;
        });

        Interactable chosenBall = GachaponBallsGroup.GetChild(ballNumber).GetComponent<Interactable>();
        chosenBall.RespawnImmediately();
        releasedBall = chosenBall;
        chosenBall.Rigidbody.AddForce(ballForce);

        ballNumber++;
        if(ballNumber >= GachaponBallsGroup.childCount) {
            ballNumber = 0;
        }
    }

    void Start() {
        for (int i = 0; i < GachaponBallsGroup.childCount; i++) {
            GachaponBallsGroup.GetChild(i).GetComponent<Interactable>().Die();
        }
    }

}
