/*
 * Represents one character with four wearable slots (left arm, right arm, head, body), each
 * pairing an InteractableWearable field with a pivot Transform and a 2D touch detector.
 * OnDragInteractable fills a slot and hands the wearable its pivot, and OnReleasedWearable empties
 * one. A slot's detector is turned on only when the slot is filled. The character also remembers
 * the CaptureCharacter holding it, so MoveToNewRoom can release it before notifying rooms. Its
 * CharacterPose is exposed for face and animation changes.
 */
using DG.Tweening;
using UnityEngine;

public class Character : MonoBehaviour
{
    public CharacterName CharacterName;
    public Transform HeadPivot;
    public Transform LeftHandPivot;
    public Transform LeftHandNoRotationPivot;
    public Transform RightHandPivot;
    public Transform RightHandNoRotationPivot;
    public Transform BodyPivot;
    public BoxCollider2D LeftHandTouchDetector;
    public BoxCollider2D RightHandTouchDetector;
    public BoxCollider2D HeadTouchDetector;
    public BoxCollider2D BodyTouchDetector;
    public bool IsCaptured;
    public bool IsBoy;
    /// <summary>
    /// CaptureCharacter sets this to its AllowCharacterCatch on capture and back to true on
    /// release.
    /// </summary>
    public bool CanCatchInteractables = true;
    public InteractableWearable LeftHandInteractable;
    public InteractableWearable RightHandInteractable;
    public InteractableWearable HeadInteractable;
    public InteractableWearable BodyInteractable;
    /// <summary>
    /// Index passed to SceneController.GetRoom. MoveToNewRoom reads the old value before
    /// overwriting it.
    /// </summary>
    public int ActualRoomNumber;

    // Wearable receivers
    public BoxCollider LeftArmReceiver;
    public BoxCollider RightArmReceiver;
    public BoxCollider HeadReceiver;
    public BoxCollider BodyReceiver;

    public CharacterPose CharacterPose { get; private set; }
    private CaptureCharacter characterCaptor;

    /// <summary>
    /// Every call disables all four detectors, both on capture and on SetCaptor(null) at release.
    /// EnableInteractablesTouchDetectors turns back on those whose slot is filled.
    /// </summary>
    public void SetCaptor (CaptureCharacter newCharacterCaptor)
    {
        DisableInteractablesTouchDetectors();
        characterCaptor = newCharacterCaptor;
    }

    public void DisableInteractablesTouchDetectors()
    {
        LeftHandTouchDetector.enabled = false;
        RightHandTouchDetector.enabled = false;
        HeadTouchDetector.enabled = false;
        BodyTouchDetector.enabled = false;
    }

    public void PlayNormalSound()
    {
        // Random.Range with ints excludes the upper bound, so with 3 sounds the index is 0, 1 or
        // 2.
        int index = Random.Range(0, SceneSound.instance.KidNormalSounds.Length);
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.KidNormalSounds[index], ZenraNia.SoundKitChannel.VOICE_CHANNEL);
    }

    public void EnableInteractablesTouchDetectors()
    {
        if (LeftHandInteractable != null)
        {
            LeftHandTouchDetector.enabled = true;
        }
        if (RightHandInteractable != null)
        {
            RightHandTouchDetector.enabled = true;
        }
        if (HeadInteractable != null)
        {
            HeadTouchDetector.enabled = true;
        }
        if (BodyInteractable != null)
        {
            BodyTouchDetector.enabled = true;
        }
    }

    /// <summary>
    /// Order matters. A held character is released first; then the room at the old ActualRoomNumber
    /// gets OnCharacterLeft and the scene's current room gets OnCharacterJoined. Only after that is
    /// the number updated.
    /// </summary>
    public void MoveToNewRoom(int newRoom)
    {
        if (characterCaptor != null)
        {
            characterCaptor.ReleaseCapturedCharacter();
        }
        SceneController.instance.GetRoom(ActualRoomNumber).OnCharacterLeft(this);

        SceneController.instance.GetActualRoom().OnCharacterJoined(this);

        ActualRoomNumber = newRoom;
    }

    /// <summary>
    /// withForce is passed to each worn item's ReleaseFromWearing. The slot fields are not cleared
    /// here; OnReleasedWearable does that.
    /// </summary>
    public void ReleaseWearables(bool withForce = false)
    {
        if (LeftHandInteractable != null)
        {
            LeftHandInteractable.ReleaseFromWearing(withForce);
        }
        if (RightHandInteractable != null)
        {
            RightHandInteractable.ReleaseFromWearing(withForce);
        }
        if (HeadInteractable != null)
        {
            HeadInteractable.ReleaseFromWearing(withForce);
        }
        if (BodyInteractable != null)
        {
            BodyInteractable.ReleaseFromWearing(withForce);
        }
    }

    /// <summary>
    /// Empties one slot and turns off its detector. NONE changes nothing.
    /// </summary>
    public void OnReleasedWearable(CharacterBodyPart bodyPart)
    {
        switch (bodyPart)
        {
            case CharacterBodyPart.LEFTARM:
                LeftHandInteractable = null;
                LeftHandTouchDetector.enabled = false;
                break;
            case CharacterBodyPart.RIGHTARM:
                RightHandInteractable = null;
                RightHandTouchDetector.enabled = false;
                break;
            case CharacterBodyPart.HEAD:
                HeadInteractable = null;
                HeadTouchDetector.enabled = false;
                break;
            case CharacterBodyPart.BODY:
                BodyInteractable = null;
                BodyTouchDetector.enabled = false;
                break;
            case CharacterBodyPart.NONE:
                break;
        }
    }

    /// <summary>
    /// Only wearables are handled. A filled slot is force-released and replaced, and its detector
    /// turned on. bodyPart NONE matches no case, so OnWearing still runs with a null parent and no
    /// slot set.
    /// </summary>
    public void OnDragInteractable (Interactable interactable, CharacterBodyPart bodyPart)
    {
        Transform wearParent = null;

        if (interactable.InteractableWearable != null)
        {
            switch (bodyPart)
            {
                case CharacterBodyPart.LEFTARM:
                    if (LeftHandInteractable != null)
                    {
                        LeftHandInteractable.ReleaseFromWearing(true);
                        LeftHandInteractable = null;
                    }
                    // Wearables flagged IgnoreHandRotation go on that hand's no-rotation pivot
                    // instead of the rotating one.
                    if (interactable.InteractableWearable.IgnoreHandRotation == true)
                    {
                        wearParent = LeftHandNoRotationPivot;
                    }
                    else
                    {
                        wearParent = LeftHandPivot;
                    }
                    LeftHandInteractable = interactable.InteractableWearable;
                    LeftHandTouchDetector.enabled = true;
                    break;
                case CharacterBodyPart.RIGHTARM:
                    if (RightHandInteractable != null)
                    {
                        RightHandInteractable.ReleaseFromWearing(true);
                        RightHandInteractable = null;
                    }
                    if (interactable.InteractableWearable.IgnoreHandRotation == true)
                    {
                        wearParent = RightHandNoRotationPivot;
                    }
                    else
                    {
                        wearParent = RightHandPivot;
                    }
                    RightHandInteractable = interactable.InteractableWearable;
                    RightHandTouchDetector.enabled = true;
                    break;
                case CharacterBodyPart.HEAD:
                    if (HeadInteractable != null)
                    {
                        HeadInteractable.ReleaseFromWearing(true);
                        HeadInteractable = null;
                    }
                    wearParent = HeadPivot;
                    HeadInteractable = interactable.InteractableWearable;
                    HeadTouchDetector.enabled = true;
                    break;
                case CharacterBodyPart.BODY:
                    if (BodyInteractable != null)
                    {
                        BodyInteractable.ReleaseFromWearing(true);
                        BodyInteractable = null;
                    }
                    wearParent = BodyPivot;
                    BodyInteractable = interactable.InteractableWearable;
                    BodyTouchDetector.enabled = true;
                    break;
            }
            interactable.InteractableWearable.OnWearing(this, wearParent, bodyPart);
        }
    }

    private void Awake()
    {
        // CharacterPose must be on the same GameObject, or this property stays null.
        CharacterPose = GetComponent<CharacterPose>();
    }

    private void Start()
    {
        // All detectors start off, even if slots were filled in the editor.
        LeftHandTouchDetector.enabled = false;
        RightHandTouchDetector.enabled = false;
        BodyTouchDetector.enabled = false;
        HeadTouchDetector.enabled = false;
    }

}

public enum CharacterName { NEIL, MIA, GUS, COCO, MATT };

/// <summary>
/// NONE is no body part: a wearable worn with it gets no parent slot.
/// </summary>
public enum CharacterBodyPart { NONE, LEFTARM, RIGHTARM, HEAD, BODY };
