/*
 * Runs a two-leaf toilet door. Tapping toggles it, and the capture area is active only while the
 * door is open. When a character is captured, the door closes and stays locked until
 * AfterBusiness, two seconds later, flushes and reopens it. isBusy blocks taps during every door
 * tween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class Toilet : MonoBehaviour, IPointerClickHandler
{

    public GameObject CaptureCharacter;
    public GameObject TouchDetector_TapOnDoor;
    public GameObject CaptureCharacterTouch;
    public Transform LeftDoor, RightDoor;

    bool isDoorOpen;
    bool isBusy;

    public void OnPointerClick(PointerEventData eventData)
    {
        if(isBusy){
            return;
        }

        if(isDoorOpen){
            CloseDoor();
        }else{
            OpenDoor();
        }
        // The capture area follows the state after the toggle.
        CaptureCharacter.SetActive(isDoorOpen);
    }

    public void OnCharacterInside(Interactable character){
        CloseDoor(true);
        CaptureCharacterTouch.SetActive(false);
        // Invoke finds the method by its name, so a rename of AfterBusiness must be matched here.
        Invoke("AfterBusiness", 2);
    }

    public void OnCharacterReleased(){
    }

    void AfterBusiness(){
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.ToiletFlush, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        OpenDoor();
        CaptureCharacterTouch.SetActive(true);
    }

    void CloseDoor(bool isCharacterInside = false)
    {
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.CloseDoor, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        // Cleared only in the right leaf's completion callback.
        isBusy = true;
        LeftDoor.DOLocalRotate(Vector3.zero, 0.3f);

        RightDoor.DOLocalRotate(Vector3.zero, 0.3f)
        .OnComplete(()=> { 
            // With a character inside, isBusy stays true; it is cleared later when the reopening
            // tween completes.
            if(!isCharacterInside){
                isBusy = false;
            }
        });

        isDoorOpen = false;
    }

    void OpenDoor()
    {
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.OpenDoor, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        isBusy = true;
        // The leaves swing 90° about y in opposite directions.
        LeftDoor.DOLocalRotate(new Vector3(0, 90, 0), 0.3f);

        RightDoor.DOLocalRotate(new Vector3(0, -90, 0), 0.3f)
        .OnComplete(()=> { 
            isBusy = false;
        });

        isDoorOpen = true;
    }

    // Use this for initialization
    void Start()
    {
        CaptureCharacter.SetActive(isDoorOpen);
    }
}
