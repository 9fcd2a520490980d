/*
 * Runs a bed that characters, pillows and plush toys are dropped onto, plus taps that rock it or
 * cycle decorations and a drag that pulls the cover up or down. Capture callbacks fill shared
 * slots (one character, one pillow, a left and a right plush) and push anything that does not fit
 * away with physics. The chosen pillow picks which bed-spread child is shown, and a single depth
 * scale, bedSpreadsScaleInZ, is applied to every spread. Releasing a drag with a character in bed
 * and the cover almost fully stretched shows the sleeping state. Start caches the spread transform
 * that the drag handler reads.
 */
using UnityEngine;
using DG.Tweening;


using UnityEngine.EventSystems;

public class Bed : MonoBehaviour, ICaptureCharacterEvents
{

    public Pillow StartingPillow;

    public Transform BedView;

    public Transform BedSpreadGroup, BedDecorationsGroup;

    /// <summary>
    /// Index of the decoration child that is active; cycled by OnBedDecorationTap and wrapped to 0
    /// past the last child.
    /// </summary>
    public int ActualDecoration;

    /// <summary>
    /// Spread child cached in Start from the starting pillow; the drag handler reads its scale as
    /// the base for the new depth, then writes the result to every spread.
    /// </summary>
    private Transform bedSpread;
    private const float balanceAngle = 10;
    private const float balanceTime = 1;

    /// <summary>
    /// Slots for what currently sits in the bed. A plush slot stays filled after the character
    /// leaves; it is cleared through OnPlushReleased or when a new plush replaces it.
    /// </summary>
    private Interactable characterInBed;
    private Interactable pillowInBed;
    private Interactable plushInBedLeftHand;
    private Interactable plushInBedRightHand;

    private bool isBalancing;

    private int actualBedSpread;
    private float touchDelta;

    /// <summary>
    /// Current depth (z) scale shared by all spreads, kept between 0.3 (pulled back) and 1 (fully
    /// covering) by the drag; a captured character resets it to 0.3.
    /// </summary>
    private float bedSpreadsScaleInZ = 1;

    public GameObject SleepingZZZ;


    #region Interfaces Implementation

    public void OnDraggingOver(Interactable interactable)
    {

    }

    public void OnDragExit(Interactable interactable)
    {

    }

    public void OnCharacterCaptured(Interactable interactable)
    {
        // A held plush moves into the matching side slot, displacing any plush already there; any
        // other held item is pushed off the bed with physics and its view rotation reset.
        if (interactable.InteractableCharacter.LeftHandInteractable != null)
        {
            if (interactable.InteractableCharacter.LeftHandInteractable.GetComponent<Interactable>().InteractableType == InteractableType.PLUSH)
            {
                if (plushInBedLeftHand != null)
                {
                    plushInBedLeftHand.GetComponent<BedPlush>().ReleasePlush();
                    RejectInteractable(plushInBedLeftHand);
                    plushInBedLeftHand = null;                    
                }

                plushInBedLeftHand = interactable.InteractableCharacter.LeftHandInteractable.GetComponent<Interactable>();
                interactable.InteractableCharacter.LeftHandInteractable.ReleaseFromWearing(false);
                plushInBedLeftHand.GetComponent<BedPlush>().SetPlushInBed(BedView, this, "Left");
            }
            else
            {
                Interactable toRelease = interactable.InteractableCharacter.LeftHandInteractable.GetComponent<Interactable>();
                interactable.InteractableCharacter.LeftHandInteractable.ReleaseFromWearing(false);
                RejectInteractable(toRelease);

                toRelease.View.transform.localRotation = Quaternion.identity;
            }
        }

        if (interactable.InteractableCharacter.RightHandInteractable != null)
        {
            if (interactable.InteractableCharacter.RightHandInteractable.GetComponent<Interactable>().InteractableType == InteractableType.PLUSH)
            {
                if (plushInBedRightHand != null)
                {
                    plushInBedRightHand.GetComponent<BedPlush>().ReleasePlush();
                    RejectInteractable(plushInBedRightHand);
                    plushInBedRightHand = null;
                }

                plushInBedRightHand = interactable.InteractableCharacter.RightHandInteractable.GetComponent<Interactable>();
                interactable.InteractableCharacter.RightHandInteractable.ReleaseFromWearing(false);
                plushInBedRightHand.GetComponent<BedPlush>().SetPlushInBed(BedView, this, "Right");
            }
            else
            {
                Interactable toRelease = interactable.InteractableCharacter.RightHandInteractable.GetComponent<Interactable>();
                interactable.InteractableCharacter.RightHandInteractable.ReleaseFromWearing(false);
                RejectInteractable(toRelease);
                toRelease.View.transform.localRotation = Quaternion.identity;
            }
        }

        // Plushes in bed stop taking touches while a character lies there, so they cannot be
        // dragged out from under it.
        if (plushInBedLeftHand != null)
        {
            plushInBedLeftHand.TouchCollider.enabled = false;
        }
        if (plushInBedRightHand != null)
        {
            plushInBedRightHand.TouchCollider.enabled = false;
        }


        characterInBed = interactable;
        // The cover is pulled back to its shortest depth each time a character is put in, so the
        // player has to drag it up again to trigger sleep.
        bedSpreadsScaleInZ = 0.3f;
        ShowNewBedSpread();
        SleepingZZZ.SetActive(false);
    }

    public void OnCharacterReleased(Interactable interactable)
    {
        characterInBed = null;

        if (plushInBedLeftHand != null)
        {
            // Colliders come back after 0.1 s; the callback rechecks characterInBed, so if another
            // character was captured within that delay the plushes stay untouchable.
            Sequence mySequence = DOTween.Sequence();

            mySequence.AppendInterval(0.1f);
            mySequence.AppendCallback(() => 
            {
                plushInBedLeftHand.TouchCollider.enabled = characterInBed == null ? true : false;
            });
        }
        if (plushInBedRightHand != null)
        {
            Sequence mySequence = DOTween.Sequence();

            mySequence.AppendInterval(0.1f);
            mySequence.AppendCallback(() => 
            {
                plushInBedRightHand.TouchCollider.enabled = characterInBed == null ? true : false;
            });
        }


        SleepingZZZ.SetActive(false);
    }

    public void OnTouchDetectorTap(Interactable interactable)
    {
        BalanceBed();
    }

    public bool OnOtherInteractableCaptured(Interactable interactable)
    {
        // A pillow replaces the previous one and selects the spread to show via its BedSpreadNum;
        // that index is set before ShowNewBedSpread so the new spread is activated.
        if (interactable.InteractableType == InteractableType.BEDPILLOW)
        {
            Pillow pillow = interactable.GetComponent<Pillow>();
            actualBedSpread = pillow.BedSpreadNum;

            if (pillowInBed != null)
            {
                pillowInBed.GetComponent<Pillow>().ReleasePillowOfBed();
            }

            pillowInBed = interactable;
            pillow.SetPillowInBed(BedView);

            GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnSuccess, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        
            ShowNewBedSpread();

            return true;
        }
        else if (interactable.InteractableType == InteractableType.PLUSH)
        {            
            // Plushes fill the left slot first, then the right; a third is pushed away. The method
            // still returns true in that case, so the false return is reserved for types the bed
            // does not accept at all.
            if (plushInBedLeftHand == null)
            {
                plushInBedLeftHand = interactable;

                if (characterInBed != null)
                {
                    plushInBedLeftHand.TouchCollider.enabled = false;
                }                

                plushInBedLeftHand.GetComponent<BedPlush>().SetPlushInBed(BedView, this, "Left");
            }
            else if (plushInBedRightHand == null)
            {
                plushInBedRightHand = interactable;

                if (characterInBed != null)
                {
                    plushInBedRightHand.TouchCollider.enabled = false;
                }

                plushInBedRightHand.GetComponent<BedPlush>().SetPlushInBed(BedView, this, "Right");
            }
            else
            {                
                RejectInteractable(interactable);
            }

            return true;
        }

        RejectInteractable(interactable);
        return false;
    }

    public void OnDragWithoutCapturedCharacter(Interactable ineractable)
    {

    }

    public void OnBedSpreadTouchBegin(BaseEventData baseEventData) 
    {
        PointerEventData pointerData = baseEventData as PointerEventData;
        if (pointerData != null)
        {
            // Projects the pointer onto the plane at the depth of the hit point, so the stored y
            // is in world units and matches the conversion in OnBedSpreadTouch.
            float distanceZ = pointerData.pointerPressRaycast.worldPosition.z - Camera.main.transform.position.z;
            Vector3 pointDragCurrent = Camera.main.ScreenToWorldPoint(new Vector3(pointerData.position.x, pointerData.position.y, distanceZ));
            touchDelta = pointDragCurrent.y;
        }

    }

    public void OnBedSpreadTouch(BaseEventData baseEventData) 
    {
        PointerEventData pointerData = baseEventData as PointerEventData;
        if (pointerData != null)
        {
            Vector3 tempScale = bedSpread.localScale;

            float distanceZ = pointerData.pointerPressRaycast.worldPosition.z - Camera.main.transform.position.z;
            Vector3 pointDragCurrent = Camera.main.ScreenToWorldPoint(new Vector3(pointerData.position.x, pointerData.position.y, distanceZ));

            // Incremental drag: only the y movement since the last event is added to the depth
            // scale. Example: stored y 2.00, current y 2.25, scale 0.50 gives 0.75; a further 0.5
            // upward is clamped to 1.
            float dragDeltaY = pointDragCurrent.y - touchDelta;

            tempScale.z += dragDeltaY;
            tempScale.z = Mathf.Clamp(tempScale.z, 0.3f, 1f);
            bedSpread.localScale = tempScale;

            // Every spread child gets the same scale, so switching pillows later keeps the cover
            // at the dragged depth.
            for (int i = 0; i < BedSpreadGroup.childCount; i++)
            {
                BedSpreadGroup.GetChild(i).localScale = tempScale;
            }

            bedSpreadsScaleInZ = tempScale.z;

            touchDelta = pointDragCurrent.y;
        }
    }

    public void OnBedSpreadTouchEnd(BaseEventData baseEventData)
    {
        if (characterInBed != null)
        {
            // Above 0.95 the cover counts as fully pulled up: sleeping sound, smiling eyes and the
            // ZZZ object. Any shorter cover returns the eyes to normal and hides ZZZ.
            if (bedSpreadsScaleInZ > 0.95f)
            {
                GameManager.instance.soundKit.PlayClip(SceneSound.instance.KidSleeping, ZenraNia.SoundKitChannel.SFX_CHANNEL);
                characterInBed.InteractableCharacter.CharacterPose.ShowEyesSmile();
                SleepingZZZ.SetActive(true);
            }
            else
            {
                characterInBed.InteractableCharacter.CharacterPose.ShowEyesNormal();
                SleepingZZZ.SetActive(false);
            }
        }
    }


    /// <summary>
    /// The side string must match the "Left" or "Right" passed to SetPlushInBed; any other value
    /// leaves both slots unchanged.
    /// </summary>
    public void OnPlushReleased(string side)
    {
        if (side == "Left")
        {
            plushInBedLeftHand = null;
        }
        else if (side == "Right")
        {
            plushInBedRightHand = null;
        }
    }
    #endregion

    #region Tap Handlers

    public void OnBedSpreadTap()
    {
        BalanceBed();
    }

    public void OnBedDecorationTap()
    {
        // Wraps to the first decoration past the last one. Example with 3 children: 2 becomes 3,
        // which is not below 3, so it resets to 0.
        ActualDecoration++;
        if (ActualDecoration >= BedDecorationsGroup.childCount)
        {
            ActualDecoration = 0;
        }

        GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnTapSound, ZenraNia.SoundKitChannel.SFX_CHANNEL);

		ShowNewDecoration();
    }

    #endregion

    /// <summary>
    /// Four rotation tweens are started at once and chained only by their delays, with balanceTime
    /// 1: tilt to +10° over 0.5 s; from 0.5 s swing toward -10° over 5 s with a Flash ease whose
    /// overshoot of 6 makes it rock back and forth; from 5.5 s settle to -2° over 0.5 s; from 6 s
    /// return to 0° over 0.4 s. isBalancing blocks new rocking until the last tween completes at
    /// 6.4 s.
    /// </summary>
    private void BalanceBed()
    {
        if (isBalancing) return;

        isBalancing = true;

        GameManager.instance.soundKit.PlayClip(SceneSound.instance.BedRocking, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        BedView.DOLocalRotate(new Vector3(0, 0, balanceAngle), balanceTime * 0.5f, RotateMode.Fast).SetEase(Ease.InOutQuad);
        BedView.DOLocalRotate(new Vector3(0, 0, -balanceAngle), balanceTime * 5f, RotateMode.Fast).SetEase(Ease.InOutFlash, 6f, 0f).SetDelay(balanceTime * 0.5f);
        BedView.DOLocalRotate(new Vector3(0, 0, -balanceAngle * 0.2f), balanceTime * 0.5f, RotateMode.Fast).SetEase(Ease.InOutQuad).SetDelay(balanceTime * 5.5f);
        BedView.DOLocalRotate(new Vector3(0, 0, 0), balanceTime * 0.4f, RotateMode.Fast).SetEase(Ease.InOutQuad)
            .SetDelay(balanceTime * 6f).OnComplete(() =>
            {
                isBalancing = false;
            });
    }

    #region ActualBedAssessoriesShowButton

    /// <summary>
    /// Only the spread at actualBedSpread is active; all spreads get the shared depth scale.
    /// Success particles appear 110 screen pixels above the bed's screen position unless called
    /// from Start.
    /// </summary>
    private void ShowNewBedSpread(bool isStart = false)
    {
        for (int i = 0; i < BedSpreadGroup.childCount; i++)
        {
            Vector3 toScale = new Vector3(1, 1, bedSpreadsScaleInZ);
            BedSpreadGroup.GetChild(i).localScale = toScale;
            BedSpreadGroup.GetChild(i).gameObject.SetActive(i == actualBedSpread);
        }
        if (!isStart)
        {
            Vector3 positionDecorationRibbon = Camera.main.WorldToScreenPoint(transform.position);
            positionDecorationRibbon.y = positionDecorationRibbon.y + 110;
            EffectsController.instance.ShowSuccessParticles(positionDecorationRibbon);
        }
    }

    private void ShowNewDecoration(bool isStart = false)
    {
        // The newly shown decoration pops from a squashed (0.4, 0.8, 0.4) to a uniform 0.6 with an
        // elastic ease over 0.7 s.
        for (int i = 0; i < BedDecorationsGroup.childCount; i++)
        {
            BedDecorationsGroup.GetChild(i).gameObject.SetActive(i == ActualDecoration);

            if (i == ActualDecoration)
            {
                BedDecorationsGroup.GetChild(i).localScale = new Vector3(0.4f, 0.8f, 0.4f);
                BedDecorationsGroup.GetChild(i).DOScale(new Vector3(0.6f, 0.6f, 0.6f), 0.7f).SetEase(Ease.OutElastic);
            }
        }

        if (!isStart)
        {
            Vector3 myPosition = Camera.main.WorldToScreenPoint(transform.position);
            // Particles are shifted horizontally by 12 screen pixels per unit of the bed's local x
            // and 10 pixels down from its screen position.
            myPosition.x = myPosition.x + transform.localPosition.x * 12;
            myPosition.y = myPosition.y - 10;
            EffectsController.instance.ShowTapParticles(myPosition);
        }


    }

    /// <summary>
    /// Pushes an item away from its parent's origin: the negated, normalized local position is
    /// scaled per axis by (1, -1.5, 4). Example: local position (2, 0, 0) gives (-1, 0, 0) and a
    /// force of (-100, 0, 0); a character gets 20 times that, (-2000, 0, 0).
    /// </summary>
    private void RejectInteractable(Interactable interactable)
    {
        Vector3 DirectionForce = new Vector3(1f, -1.5f, 4f);
        float rejectForce = 100;


        Vector3 resultVector = -interactable.transform.localPosition.normalized;
        resultVector.x = resultVector.x * DirectionForce.x;
        resultVector.y = resultVector.y * DirectionForce.y;
        resultVector.z = resultVector.z * DirectionForce.z;



        // Physics is switched back on (dynamic body, gravity, solid surface collider, collider
        // between items) before the force, since force on a kinematic body would have no effect.
        interactable.Rigidbody.isKinematic = false;
        interactable.Rigidbody.useGravity = true;
        interactable.BetweenInteractablesCollider.gameObject.SetActive(true);

        interactable.SurfaceCollider.isTrigger = false;

        if (interactable.InteractableCharacter != null)
        {
            rejectForce *= 20;
        }

        interactable.Rigidbody.AddForce(resultVector * rejectForce);
    }

    #endregion

    /// <summary>
    /// The starting pillow sets the spread index before the spread transform is cached and shown;
    /// both Show calls pass true so no particles play at scene start.
    /// </summary>
    private void Start()
    {
        StartingPillow.SetPillowInBed(BedView);
        actualBedSpread = StartingPillow.BedSpreadNum;
        bedSpread = BedSpreadGroup.GetChild(actualBedSpread);

        ShowNewDecoration(true);

        pillowInBed = StartingPillow.GetComponent<Interactable>();
        ShowNewBedSpread(true);
        SleepingZZZ.SetActive(false);
    }


}
