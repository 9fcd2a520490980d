/*
 * Toggles a hinged door or drawer on each click. It flips the open flag and plays this door's own
 * clip if one is assigned, else the scene default. It then switches the detectors behind the door
 * and moves this touch object to its open or closed placement. If a component on this object
 * implements IDoorEvents, that component gets the change and no tween runs here; otherwise the
 * door rotates, and a drawer also slides. ForceCloseDoor closes the door from code.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class Door : MonoBehaviour,IPointerClickHandler
{
    [Header("Door Root Transform")]
    public Transform DoorTransform;

    [Header("Shelves Detectors")]
    [Tooltip("To be activated/deactivated when door is open or closed")]
    public GameObject[] DetectorsActivatedWhenOpened;

    [Header("Angle When Open and Closed")]
    public Vector3  DoorOpenedAngle = new Vector3(0,90,0),
    DoorClosedAngle = new Vector3(0,0,0);

    [Header("Collider Positions")]
    public Vector3 ColliderScaleOpen, ColliderScaleClosed, ColliderPositionOpen, ColliderPositionClosed;

    /// <summary>
    /// These positions are tweened only when IsDrawer is set.
    /// </summary>
    public Vector3 DrawerPositionOpened = new Vector3(0, 0, 0), DrawerPositionClosed = new Vector3(0, 0, 0);

    public bool IsDrawer;
    /// <summary>
    /// Chooses between a 0.5 s overshooting open and a 0.4 s OutQuint open.
    /// </summary>
    public bool OutBack = true;

    [Header("Door Sounds")]
    public AudioClip OnDoorOpenClip;
    public AudioClip OnDoorClosedClip;

    BoxCollider2D openCloseDoorCollider;
    Tweener doorTweener, drawerTweener;

    /// <summary>
    /// Found in Start; when present, it replaces the built-in tweens.
    /// </summary>
    IDoorEvents doorEvents;

    /// <summary>
    /// Starts false, so the door counts as closed until the first click.
    /// </summary>
    bool IsDoorOpen;

    #region IPointerClickHandler implementation

    public void OnPointerClick(PointerEventData eventData)
    {
        // Both tweens are killed, so a click during an animation reverses from the current pose.
        if(doorTweener != null){
            doorTweener.Kill();
        }
        if(drawerTweener != null){
            drawerTweener.Kill();
        }

        // These starting values are overwritten in both branches below.
        Vector3 newRotation = DoorTransform.localRotation.eulerAngles;
        Vector3 newPosition = DoorTransform.localPosition;

        if(IsDoorOpen){
            IsDoorOpen = false;
            newRotation = DoorClosedAngle;
            newPosition = DrawerPositionClosed;
            if(OnDoorClosedClip != null){
                GameManager.instance.soundKit.PlayClip(OnDoorClosedClip, ZenraNia.SoundKitChannel.SFX_CHANNEL);
            }else{
                GameManager.instance.soundKit.PlayClip(SceneSound.instance.CloseDoor, ZenraNia.SoundKitChannel.SFX_CHANNEL);
            }
        }else{
            IsDoorOpen = true;
            newRotation = DoorOpenedAngle;
            newPosition = DrawerPositionOpened;
            if(OnDoorOpenClip != null){
                GameManager.instance.soundKit.PlayClip(OnDoorOpenClip, ZenraNia.SoundKitChannel.SFX_CHANNEL);
            }else{
                GameManager.instance.soundKit.PlayClip(SceneSound.instance.OpenDoor, ZenraNia.SoundKitChannel.SFX_CHANNEL);
            }

        }

        // Runs before any tween, so detectors and collider switch at once, not when the animation
        // ends.
        SetCollidersActivatedWhenOpened();
        SetTouchColliderTransform();

        if(doorEvents != null){
            doorEvents.OnDoorChanged(IsDoorOpen);
        }else{
            if(IsDoorOpen){
                if(OutBack){
                    doorTweener = DoorTransform.DOLocalRotate(newRotation, 0.5f).SetEase(Ease.OutBack);
                }else{
                    doorTweener = DoorTransform.DOLocalRotate(newRotation, 0.4f).SetEase(Ease.OutQuint);   
                }
            }else{
                // Closing always takes 0.3 s with in-out easing.
                doorTweener = DoorTransform.DOLocalRotate(newRotation, 0.3f).SetEase(Ease.InOutQuad);
            }
            if(IsDrawer){
                drawerTweener = DoorTransform.DOLocalMove(newPosition, 0.3f).SetEase(Ease.OutQuint);
            }
        }

    }

    #endregion

    /// <summary>
    /// Runs unconditionally: the close clip plays and the door tweens to its closed angle even when
    /// it is already closed.
    /// </summary>
    public void ForceCloseDoor(){
        if(doorTweener != null){
            doorTweener.Kill();
        }

        if(OnDoorClosedClip != null){
            GameManager.instance.soundKit.PlayClip(OnDoorClosedClip, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        }else{
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.CloseDoor, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        }

        IsDoorOpen = false;

        SetCollidersActivatedWhenOpened();
        SetTouchColliderTransform();
        doorTweener = DoorTransform.DOLocalRotate(DoorClosedAngle, 0.3f).SetEase(Ease.InOutQuad);

    }

    public bool GetIfDoorOpen(){
        return IsDoorOpen;
    }

    void SetTouchColliderTransform(){
        if(IsDoorOpen){
            transform.localPosition = ColliderPositionOpen;
            transform.localScale = ColliderScaleOpen;
        }else{
            transform.localPosition = ColliderPositionClosed;
            transform.localScale = ColliderScaleClosed;
        }
    }

    void SetCollidersActivatedWhenOpened(){
        for (int i = 0; i < DetectorsActivatedWhenOpened.Length; i++)
        {
            // Each detector is active exactly while the door is open.
            DetectorsActivatedWhenOpened[i].SetActive(IsDoorOpen);
        }
    }

	// Use this for initialization
	void Start () {
        SetCollidersActivatedWhenOpened();
        SetTouchColliderTransform();
        // Looked up after the initial closed state has been applied.
        doorEvents = GetComponent<IDoorEvents>();
	}
}

/// <summary>
/// Implemented next to a Door to take over its animation. It receives the new state after the flag,
/// sound, detectors and collider have already changed.
/// </summary>
public interface IDoorEvents
{
    void OnDoorChanged(bool isDoorOpen);
}
