/*
 * Spins a windmill's axes at a speed that taps raise and each frame decays.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Windmill : MonoBehaviour, IPointerClickHandler
{
    public Transform WindmillAxes;

    float speed;

    public void OnPointerClick(PointerEventData eventData)
    {
        // Each tap adds 7° per frame, capped at 40; six quick taps reach the cap.
        speed += 7f;
        if(speed > 40f){
            speed = 40f;
        }
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnTapSound, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        Vector3 fxPos = Camera.main.WorldToScreenPoint(transform.position);
        fxPos.y += 100;
        EffectsController.instance.ShowTapParticles(fxPos);
    }

    private void Update()
    {
        // The decay is per frame, not per second; from 40, speed falls below 1 after about 121
        // frames.
        speed *= 0.97f;
        Vector3 rot = WindmillAxes.localRotation.eulerAngles;
        rot.z += speed;
        WindmillAxes.localRotation = Quaternion.Euler(rot);
    }
}
