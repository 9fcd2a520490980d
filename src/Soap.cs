/*
 * On a tap, squashes the soap and lets it spring back while replaying its bubbles; taps are
 * ignored until the 0.5 s spring ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class Soap : MonoBehaviour, IPointerClickHandler
{

    public Transform SoapView;
    public GameObject TapDetector;
    public GameObject Bubbles;

    bool isBusy;

    public void OnPointerClick(PointerEventData eventData)
    {
        if(isBusy){
            return;
        }

        isBusy = true;
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnTapSoap, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        // Turning the bubbles off and back on in the same call restarts them.
        Bubbles.SetActive(false);
        SoapView.localScale = new Vector3(1.2f, .8f, 1);
        SoapView.DOScale(Vector3.one, 0.5f)
        .SetEase(Ease.OutElastic)
        .OnComplete(()=> { 
            isBusy = false;
        });

        Bubbles.SetActive(true);
    }

    // Use this for initialization
    void Start()
    {
        // Bubbles stay hidden until the first tap.
        Bubbles.SetActive(false);
    }
}
