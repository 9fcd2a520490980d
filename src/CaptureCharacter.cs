/*
 * Holds at most one character dropped onto this object. OnDragEndedOverThis captures a dropped
 * Interactable that has a character: it re-parents it to ParentAnchorWhenCaptured, poses it, and
 * turns off its physics and touch colliders. ReleaseCapturedCharacter undoes this and moves the
 * character back under the current room. While a character is held, TouchDetector is on, so input
 * routed through CaptureCharacterTouch can tap or release it. An optional ICaptureCharacterEvents
 * component on the same GameObject is told of captures, releases and taps.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CaptureCharacter : MonoBehaviour, IDragAndDropEvents
{
    [Header ("Character pose when captured")]
    public string CharacterAnimationWhenCaptured = "SitDown"; 
    /// <summary>
    /// On capture the eyes follow the first true flag in the order normal, smile, surprise. With
    /// the defaults (false, false, true for smile) the character smiles. If all three are false,
    /// the eyes are left as they were.
    /// </summary>
    public bool CharacterEyesNormalVisible = false; 
    public bool CharacterEyesSurpriseVisible = false; 
    public bool CharacterEyesSmileVisible = true; 
    public bool CharacterMouthVisible = true;

    [Header ("Touch detector for releasing when is captured")]
    public BoxCollider2D TouchDetector;

    [Header ("Parent Transform when captured")]
    public Transform ParentAnchorWhenCaptured; 

    [Header ("Transform values when captured")]
    public Vector3 CharacterPositionWhenCaptured;
    public Vector3 CharacterLocalRotationWhenCaptured;
    /// <summary>
    /// Optional. When set, its world rotation in Euler angles is added to
    /// CharacterLocalRotationWhenCaptured.
    /// </summary>
    public Transform RotationAnchor;

    [Header ("Allow Captured Character to Catch Interactables")]
    public bool AllowCharacterCatch = false; 

    /// <summary>
    /// Only one character can be held. While this is true, further drops go to
    /// OnOtherInteractableCaptured.
    /// </summary>
    public bool IsSomeoneCaptured { get; private set; }
    private Interactable characterCaptured;
    private ICaptureCharacterEvents characterEvents;

    public void OnDraggingOver (Interactable interactable) 
    {
        
    }

    public void OnDragExit (Interactable interactable)
    {

    }

    /// <summary>
    /// A character must be held, since characterCaptured is dereferenced without a check;
    /// CaptureCharacterTouch and Character.MoveToNewRoom only call this in that state. eventData is
    /// null when Character.MoveToNewRoom triggers the release.
    /// </summary>
    public void ReleaseCapturedCharacter (PointerEventData eventData = null)
    {
        characterCaptured.BetweenInteractablesCollider.enabled = true;
        characterCaptured.InteractableCharacter.IsCaptured = false;
        characterCaptured.InteractableCharacter.CharacterPose.AllowPoseChange = true;
        characterCaptured.InteractableCharacter.CharacterPose.ShowAnimation("Idle");
        characterCaptured.InteractableCharacter.CharacterPose.ShowEyesNormal();
        characterCaptured.InteractableCharacter.CharacterPose.SetMouthVisible(false);
        characterCaptured.InteractableCharacter.CanCatchInteractables = true;

        // Hand, head and body detectors come back only for slots that hold a wearable, the same
        // rule as Character.EnableInteractablesTouchDetectors.
        if (characterCaptured.InteractableCharacter.LeftHandInteractable != null)
        {
            characterCaptured.InteractableCharacter.LeftHandTouchDetector.enabled = true;
        }

        if (characterCaptured.InteractableCharacter.RightHandInteractable != null)
        {
            characterCaptured.InteractableCharacter.RightHandTouchDetector.enabled = true;
        }

        if (characterCaptured.InteractableCharacter.HeadInteractable != null)
        {
            characterCaptured.InteractableCharacter.HeadTouchDetector.enabled = true;
        }

        if (characterCaptured.InteractableCharacter.BodyInteractable != null)
        {
            characterCaptured.InteractableCharacter.BodyTouchDetector.enabled = true;
        }

        // Physics returns without gravity. SetParent keeps the world position, while the View
        // offset and rotation applied at capture are reset.
        characterCaptured.Rigidbody.useGravity = false;
        characterCaptured.Rigidbody.isKinematic = false;
        characterCaptured.transform.SetParent(SceneController.instance.GetActualRoom().transform);
        characterCaptured.transform.localRotation = Quaternion.identity;
        characterCaptured.View.transform.localPosition = Vector3.zero;
        characterCaptured.View.transform.localRotation = Quaternion.identity;
        TouchDetector.enabled = false;
        characterCaptured.TouchCollider.enabled = true;
        // TouchCollider is re-enabled just above, so the drag that began on the detector can be
        // handed to it.
        if (eventData != null)
        {
            InteractableDragAndDrop.TransferTouch(eventData, characterCaptured.TouchCollider.gameObject);
        }
        if (characterEvents != null)
        {
            characterEvents.OnCharacterReleased(characterCaptured);
        }

        // Release character from captor
        characterCaptured.InteractableCharacter.SetCaptor(null);

        // The reference is cleared last so that OnCharacterReleased and SetCaptor can still reach
        // the character.
        characterCaptured = null;
        IsSomeoneCaptured = false;
    }

    public void OnDragWithoudCapturedCharacter (PointerEventData eventData)
    {
    }

    /// <summary>
    /// Returns true only on a capture. Otherwise, including when a character is already held, the
    /// result comes from OnOtherInteractableCaptured, or is false without an events component.
    /// </summary>
    public bool OnDragEndedOverThis(Interactable interactable)
    {
        if (interactable.InteractableCharacter != null && IsSomeoneCaptured == false)
        {
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnCharacterCaptured, ZenraNia.SoundKitChannel.SFX_CHANNEL);
            // Both colliders go off so the held character can't be touched or hit other
            // interactables; input now goes through TouchDetector.
            interactable.BetweenInteractablesCollider.enabled = false;
            interactable.TouchCollider.enabled = false;
            TouchDetector.enabled = true;
            IsSomeoneCaptured = true;
            characterCaptured = interactable;
            characterCaptured.InteractableCharacter.CanCatchInteractables = AllowCharacterCatch;
            characterCaptured.InteractableCharacter.IsCaptured = true;
            interactable.InteractableCharacter.CharacterPose.AllowPoseChange = false;
            interactable.InteractableCharacter.CharacterPose.ShowAnimation(CharacterAnimationWhenCaptured);
            interactable.InteractableCharacter.CharacterPose.SetMouthVisible(CharacterMouthVisible);
            if (CharacterEyesNormalVisible)
            {
                interactable.InteractableCharacter.CharacterPose.ShowEyesNormal();
            }
            else if (CharacterEyesSmileVisible)
            {
                interactable.InteractableCharacter.CharacterPose.ShowEyesSmile();
            }
            else if (CharacterEyesSurpriseVisible)
            {
                interactable.InteractableCharacter.CharacterPose.ShowEyesSurprise();
            }
            // Velocity is zeroed and gravity cleared before the body turns kinematic, so it stays
            // at the anchor.
            interactable.Rigidbody.useGravity = false;
            interactable.Rigidbody.velocity = Vector3.zero;
            interactable.Rigidbody.isKinematic = true;

            characterCaptured.InteractableCharacter.LeftHandTouchDetector.enabled = false;
            characterCaptured.InteractableCharacter.RightHandTouchDetector.enabled = false;
            characterCaptured.InteractableCharacter.HeadTouchDetector.enabled = false;
            characterCaptured.InteractableCharacter.BodyTouchDetector.enabled = false;

            interactable.transform.SetParent(ParentAnchorWhenCaptured);
            interactable.transform.localPosition = CharacterPositionWhenCaptured;
            // Example: an anchor at world Euler (0, 0, 30) with offset (0, 0, 15) gives the View a
            // local rotation of (0, 0, 45).
            if (RotationAnchor != null)
            {
                interactable.View.transform.localRotation = Quaternion.Euler(RotationAnchor.transform.rotation.eulerAngles + CharacterLocalRotationWhenCaptured);
            }
            else
            {
                interactable.View.transform.localRotation = Quaternion.Euler(CharacterLocalRotationWhenCaptured);
            }

            if (characterEvents != null)
            {
                characterEvents.OnCharacterCaptured(interactable);
            }

            // Capture character
            characterCaptured.InteractableCharacter.SetCaptor(this);

            return true;
        }
        else
        {

            if (characterEvents != null)
            {
                return characterEvents.OnOtherInteractableCaptured(interactable);
            }
        }

        return false;
    }

    /// <summary>
    /// characterCaptured is passed as is, so it is null if a tap arrives while nobody is held.
    /// </summary>
    public void OnTouchDetectorTap ()
    {
        if (characterEvents != null)
        {
            characterEvents.OnTouchDetectorTap(characterCaptured);
        }
    }
    /// <summary>
    /// characterEvents is null when no ICaptureCharacterEvents component exists, and every call
    /// site checks for that.
    /// </summary>
    private void Awake ()
    {
        TouchDetector.enabled = false;
        characterEvents = GetComponent<ICaptureCharacterEvents>();
    }
}

/// <summary>
/// The return value of OnOtherInteractableCaptured becomes OnDragEndedOverThis's result for drops
/// that do not capture.
/// </summary>
public interface ICaptureCharacterEvents
{
    void OnCharacterCaptured(Interactable interactable);
    void OnCharacterReleased(Interactable interactable);
    bool OnOtherInteractableCaptured(Interactable interactable);
    void OnTouchDetectorTap(Interactable interactable);
}
