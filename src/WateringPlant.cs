/*
 * Makes flowers dance when a watering can is held over the plant. Dragging over starts the can's
 * watering pose and schedules the dance one second later, and leaving stops both. The dance shows
 * one flower per group, picked from a shared counter, scales it in and rocks it. When the rocking
 * ends, all flowers shrink and hide, and only then can another dance start.
 */
using DG.Tweening;
using UnityEngine;

public class WateringPlant : MonoBehaviour, IDragAndDropEvents {

    public Transform[] FlowerGroup;

    private bool isDancing;
    /// <summary>
    /// Static, so every WateringPlant shares one counter and each group takes the next child in
    /// turn; each group needs at least seven children.
    /// </summary>
    private static int numFlower;

    public void OnDraggingOver(Interactable interactable) {
        if (interactable.InteractableType == InteractableType.WATERING_CAN) {
            interactable.GetComponent<WateringCan>().ShowWateringTransition();
            Invoke("ShowFlowerDance", 1);
        }
    }
    public void OnDragExit(Interactable interactable) {
        if (interactable.InteractableType == InteractableType.WATERING_CAN) {
            interactable.GetComponent<WateringCan>().EndWateringTransition();
            CancelInvoke("ShowFlowerDance");
        }
    }

    public bool OnDragEndedOverThis(Interactable interactable) {
        return false;
    }

    void ShowFlowerDance() {
        if (isDancing == false) {
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnSuccess, ZenraNia.SoundKitChannel.SFX_CHANNEL);
            isDancing = true;
            HideFlowers();
            for (int i = 0; i < FlowerGroup.Length; i++) {
                int random = ShowRandomFlowers(i);
                FlowerGroup[i].GetChild(random).DOScale(Vector3.one, 0.7f).SetEase(Ease.OutElastic);
                // 18 yoyo loops of 0.6 s after a 0.3 s delay make the dance about 11.1 s long;
                // each group's tween calls OnFlowerDanceEnd, so it runs once per group.
                FlowerGroup[i].GetChild(random).DOLocalRotate(new Vector3(0, 45, 0), 0.6f).SetEase(Ease.InOutQuad).SetLoops(18, LoopType.Yoyo).SetDelay(0.3f).OnComplete(OnFlowerDanceEnd);
            }
        }
    }

    void OnFlowerDanceEnd() {

        for (int i = 0; i < FlowerGroup.Length; i++) {

            for (int j = 0; j < FlowerGroup[i].childCount; j++) {
                FlowerGroup[i].GetChild(j).DOScale(Vector3.zero, 0.3f).SetEase(Ease.InBack);
            }
        }

        // The hide and the flag reset wait 0.3 s so the shrink tweens finish first.
        Sequence s = DOTween.Sequence();
        s.AppendInterval(0.3f);
        s.AppendCallback(HideFlowers);
        s.AppendCallback(() => {
            isDancing = false;
        });
    }

    int ShowRandomFlowers(int flowerGroupNum) {

        int shownFlower = numFlower;
        FlowerGroup[flowerGroupNum].GetChild(shownFlower).gameObject.SetActive(true);
        numFlower++;
        if (numFlower >= 7) {
            numFlower = 0;
        }
        return shownFlower;
    }

    void HideFlowers() {
        for (int i = 0; i < FlowerGroup.Length; i++) {
            for (int j = 0; j < FlowerGroup[i].childCount; j++) {
                FlowerGroup[i].GetChild(j).localScale = new Vector3(0.8f, 0.8f, 0.8f);
                FlowerGroup[i].GetChild(j).gameObject.SetActive(false);
            }
        }
    }

    void Start() {
        HideFlowers();
    }
}
