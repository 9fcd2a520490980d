/*
 * Animates a small stage: while it is open, the ceiling turns slowly and both spotlights and their
 * bases swing on sine waves around the angles captured in Start, the right side mirroring the
 * left. A tap toggles between open and closed by tweening both curtains' rotation and scale, and
 * isAnimating blocks taps until the curtain tween ends. The theatre starts open, so the first tap
 * closes it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class Theatre : MonoBehaviour, IPointerClickHandler
{
    #region General Variables
    [Header("Spotlights & Bases")]
    public Transform SpotLightLeft;
    public Transform SpotLightLeftBase;
    public Transform SpotLightRight;
    public Transform SpotLightRightBase;

    [Header("Curtains Reference")]
    public Transform LeftCurtain;
    public Transform RightCurtain;

    [Header("Ceiling Reference")]
    public GameObject StageCeiling;
    #endregion

    #region Curtains Attributes
    /// <summary>
    /// Closed curtains are turned inward by 45° at full scale; open curtains are turned 20° outward
    /// and flattened to 0.85 width and 0.1 depth.
    /// </summary>
    private Vector3 LeftCurtainClosedRotation = new Vector3(0, -45, 0);
    private Vector3 RightCurtainClosedRotation = new Vector3(0, 45, 0);

    private Vector3 LeftCurtainOpenRotation = new Vector3(0, 20, 0);
    private Vector3 RightCurtainOpenRotation = new Vector3(0, -20, 0);

    private Vector3 CurtainClosedScale = new Vector3(1f, 1f, 1f);
    private Vector3 CurtainOpenScale = new Vector3(0.85f, 1f, 0.1f);
    #endregion

    #region Spotlight & Base Attributes
    [Header("Spotlight Rotation Properties")]
    public float AmplitudeSpotlightZ;
    public float SpeedSpotlightZ;

    public float AmplitudeSpotlightBaseY;
    public float SpeedSpotlightBaseY;

    /// <summary>
    /// Rest angles read in Start; the sine swings in Update are centred on them, so the scene's
    /// authored poses stay the midpoint.
    /// </summary>
    private float InitRotationZLeftSpotlight;
    private float InitRotationYLeftSpotlightBase;

    private float InitRotationZRightSpotlight;
    private float InitRotationYRightSpotlightBase;
    #endregion

    #region Class Attributes
    private bool isTheatreOpen = true;
    private bool isAnimating;

    [Header("TouchDetector")]
    public GameObject TouchDetector;
    #endregion

    #region Unity methods

    private void Start()
    {
        InitRotationZLeftSpotlight = SpotLightLeft.localRotation.eulerAngles.z;
        InitRotationYLeftSpotlightBase = SpotLightLeftBase.localRotation.eulerAngles.y;

        InitRotationZRightSpotlight = SpotLightRight.localRotation.eulerAngles.z;
        InitRotationYRightSpotlightBase = SpotLightRightBase.localRotation.eulerAngles.y;
    }

    private void Update()
    {
        if (isTheatreOpen)
        {
            // Adds 0.1° around y once per frame, so the ceiling's turning speed follows the frame
            // rate.
            StageCeiling.transform.localRotation = Quaternion.Euler(StageCeiling.transform.localRotation.eulerAngles + new Vector3(0, 0.1f, 0));

            // Left and right use opposite signs to swing in mirror image. Example: amplitude 15
            // and a sine of 0.5 give left rest+7.5 and right rest-7.5 degrees.
            float ResultAmplitudeLeft = InitRotationZLeftSpotlight + AmplitudeSpotlightZ * Mathf.Sin(SpeedSpotlightZ * Time.time);
            float ResultAmplitudeRight = InitRotationZRightSpotlight - AmplitudeSpotlightZ * Mathf.Sin(SpeedSpotlightZ * Time.time);

            float ResultBaseAmplitudeLeft = InitRotationYLeftSpotlightBase + AmplitudeSpotlightBaseY * Mathf.Sin(SpeedSpotlightBaseY * Time.time);
            float ResultBaseAmplitudeRight = InitRotationYRightSpotlightBase - AmplitudeSpotlightBaseY * Mathf.Sin(SpeedSpotlightBaseY * Time.time);

            // Each rotation is rebuilt from a single axis, so any other rotation set on these
            // transforms is overwritten every frame while open.
            SpotLightLeft.localRotation = Quaternion.Euler(new Vector3(0, 0, ResultAmplitudeLeft));
            SpotLightRight.localRotation = Quaternion.Euler(new Vector3(0, 0, ResultAmplitudeRight));


            SpotLightLeftBase.localRotation = Quaternion.Euler(new Vector3(0, ResultBaseAmplitudeLeft, 0));
            SpotLightRightBase.localRotation = Quaternion.Euler(new Vector3(0, ResultBaseAmplitudeRight, 0));
        }
    }

    #endregion

    #region OpenTheatre (IPointerClickHandler Implementation)

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if (isAnimating) return;

        isAnimating = true;

        EffectsController.instance.ShowTapParticles(eventData.position);

        // The state flips before the tweens start, so Update stops or resumes the spotlight motion
        // on the same frame as the tap.
        isTheatreOpen = !isTheatreOpen;

        if (isTheatreOpen)
        {
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnTheatreOpen, ZenraNia.SoundKitChannel.SFX_CHANNEL);

            LeftCurtain.DOLocalRotate(LeftCurtainOpenRotation, 1f, RotateMode.Fast).SetEase(Ease.OutQuad);
            LeftCurtain.DOScale(CurtainOpenScale, 1f).SetEase(Ease.InOutQuad);

            RightCurtain.DOLocalRotate(RightCurtainOpenRotation, 1f, RotateMode.Fast).SetEase(Ease.OutQuad);
            // All four tweens last the same 1 s, so the completion of the last one started marks
            // the end of the whole opening.
            RightCurtain.DOScale(CurtainOpenScale, 1f).SetEase(Ease.InOutQuad).OnComplete(() => { isAnimating = false; });
        }
        else
        {
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnSmoke, ZenraNia.SoundKitChannel.SFX_CHANNEL);

            LeftCurtain.DOLocalRotate(LeftCurtainClosedRotation, 0.7f, RotateMode.Fast).SetEase(Ease.InOutQuad);
            LeftCurtain.DOScale(CurtainClosedScale, 0.7f).SetEase(Ease.OutQuad);

            RightCurtain.DOLocalRotate(RightCurtainClosedRotation, 0.7f, RotateMode.Fast).SetEase(Ease.InOutQuad);
            // Closing takes 0.7 s; as with opening, the right curtain's scale tween clears the
            // flag.
            RightCurtain.DOScale(CurtainClosedScale, 0.7f).SetEase(Ease.OutQuad).OnComplete(() => { isAnimating = false; });
        }
    }

    #endregion
}
