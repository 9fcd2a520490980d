/*
 * Counts the servings left in a jug. Each served content event decrements the count, shrinking the
 * liquid to half height while some remain, and hiding it and clearing HasContent at zero. Refill
 * restores three servings only when below three, so a full jug plays no refill sound.
 */
using UnityEngine;

public class Jug : MonoBehaviour, IServingEvents {

    public GameObject JugContent;
    private InteractableServing interactableServing;
    private int numServings = 2;

    public void OnServedContent() {
        numServings--;
        if(numServings <= 0) {
            interactableServing.HasContent = false;
            JugContent.SetActive(false);
        } else {
            // Every partial level uses the same half scale, whether one or two servings remain.
            JugContent.transform.localScale = new Vector3(1, 0.5f, 1);
            JugContent.transform.localPosition = new Vector3(0, 0, 0);
        }
    }

    public void Refill() {

        if(numServings < 3) {
            interactableServing.HasContent = true;
            numServings = 3;
            JugContent.SetActive(true);
            JugContent.transform.localPosition = Vector3.zero;
            JugContent.transform.localScale = Vector3.one;
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.JarRefill, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        }

    }

    void Start() {
        interactableServing = GetComponent<InteractableServing>();
        JugContent.SetActive(true);
        interactableServing.HasContent = true;
        numServings = 3;
    }
}
