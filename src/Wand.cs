/*
 * Shows sparkles and plays a magic sound while the wand is being dragged, and hides them on drop
 * and at start.
 */
using DG.Tweening;
using UnityEngine;

public class Wand : MonoBehaviour, IWhileDragAndDropEvents {

    public GameObject Sparkles;

    public void OnDrag() {
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnMagicWandTouched, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        Sparkles.SetActive(true);
    }

    public void OnDrop() {
        Sparkles.SetActive(false);
    }

    void Start() {
        Sparkles.SetActive(false);
    }
}
