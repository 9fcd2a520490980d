/*
 * Tracks a pan's filled state: Refill shows success effects, marks the pan and its serving
 * component as having content, and raises the visible content with each fill up to three, while
 * EmptyContent resets all of it. Start must run before either method, since both use the
 * Interactable it caches.
 */
using UnityEngine;

public class CookingPan : MonoBehaviour {

    public GameObject PanContent;

    private Interactable interactable;
    public bool IsFull { get; private set; }

    private int numFills = 0;

    public void Refill() {

        Vector3 effectsPosition = Camera.main.WorldToScreenPoint(transform.position);
        effectsPosition.y += 50;
        EffectsController.instance.ShowSuccessParticles(effectsPosition);
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnSuccess, ZenraNia.SoundKitChannel.SFX_CHANNEL);

        IsFull = true;
        interactable.GetComponent<InteractableServing>().HasContent = true;
        PanContent.SetActive(IsFull);
        numFills++;
        if (numFills > 3)
            numFills = 3;
        // Height scale is 0.6, 0.8, then 1.0 for one, two, and three or more fills.
        PanContent.transform.localScale = new Vector3(1, 0.6f + ((numFills - 1) * 0.2f), 1);
    }

    public void EmptyContent() {
        numFills = 0;
        IsFull = false;
        interactable.GetComponent<InteractableServing>().HasContent = false;
        PanContent.SetActive(IsFull);
    }

    void Start() {
        IsFull = false;
        PanContent.SetActive(IsFull);
        interactable = GetComponent<Interactable>();
    }
}
