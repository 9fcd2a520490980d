/*
 * Drives a character's face and body animation. The three eye objects are shown one at a time, the
 * mouth and top hair are toggled, and animations play on the Animator of the parent Interactable's
 * View. ShowAnimation restarts a self-repeating blink, and DOTween sequences time the surprise and
 * eating reactions. OnDisable saves which face parts are active and OnEnable restores them.
 */
using DG.Tweening;
using UnityEngine;

public class CharacterPose : MonoBehaviour
{
    [Header("Should change to new pose?")]
    public bool AllowPoseChange = true;

    [Header("Face Parts")]
    public GameObject Mouth;
    public GameObject EyesNormal;
    public GameObject EyesSurprise;
    public GameObject EyesSmile;
    public GameObject TopHair;

    private string actualAnimation = "Idle";
    private bool isMouthActive;
    private bool isEyesNormalActive;
    private bool isEyesSurpriseActive;
    private bool isEyesSmileActive;

    private Animator animator;
    private Interactable interactable;
    private Tweener blinkTweener;

    /// <summary>
    /// Marks the Interactable busy, waits 0.5 s, then plays Surprise with surprised eyes. After a
    /// second interval it returns to Idle with normal eyes and clears busy. That interval is the
    /// length of the layer-0 state that is current when the sequence is built.
    /// </summary>
    public void ShowSurpriseAnimation()
    {
        if (AllowPoseChange == false)
            return;

        interactable.SetBusy(true);
        Sequence actionSequence = DOTween.Sequence();
        actionSequence.AppendInterval(0.5f);
        actionSequence.AppendCallback(() => {
            actualAnimation = "Surprise";
            animator.Play("Surprise");
            ShowEyesSurprise();
        });

        actionSequence.AppendInterval(animator.GetCurrentAnimatorStateInfo(0).length);

        actionSequence.OnComplete(() => {
            ShowAnimation("Idle");
            ShowEyesNormal();
            interactable.SetBusy(false);
        });
    }

    /// <summary>
    /// Smiles and toggles the mouth on and off four times in 0.2 s steps. After eight intervals,
    /// 1.6 s in all, it restores normal eyes with the mouth hidden.
    /// </summary>
    public void ShowEating()
    {
        ShowEyesSmile();
        Sequence actionSequence = DOTween.Sequence();

        actionSequence.AppendCallback(() => {
            Mouth.SetActive(true);
        });
        actionSequence.AppendInterval(0.2f);
        actionSequence.AppendCallback(() => {
            Mouth.SetActive(false);
        });
        actionSequence.AppendInterval(0.2f);
        actionSequence.AppendCallback(() => {
            Mouth.SetActive(true);
        });
        actionSequence.AppendInterval(0.2f);
        actionSequence.AppendCallback(() => {
            Mouth.SetActive(false);
        });

        actionSequence.AppendInterval(0.2f);
        actionSequence.AppendCallback(() => {
            Mouth.SetActive(true);
        });
        actionSequence.AppendInterval(0.2f);
        actionSequence.AppendCallback(() => {
            Mouth.SetActive(false);
        });

        actionSequence.AppendInterval(0.2f);
        actionSequence.AppendCallback(() => {
            Mouth.SetActive(true);
        });
        actionSequence.AppendInterval(0.2f);
        actionSequence.AppendCallback(() => {
            Mouth.SetActive(false);
        });

        actionSequence.AppendInterval(0.2f);
        actionSequence.AppendCallback(ShowEyesNormal);
    }

    /// <summary>
    /// Killing a blink mid-squash could leave the eyes flattened, so their scale is reset before
    /// the new animation plays on layer 0 and a fresh blink is scheduled.
    /// </summary>
    public void ShowAnimation (string animation)
    {
        if (blinkTweener != null)
        {
            blinkTweener.Kill();
            EyesNormal.transform.localScale = Vector3.one;
        }
        actualAnimation = animation;
        animator.Play(animation, 0);
        Blink();
    }

    public void SetTopHairVisible (bool isTopHairVisible)
    {
        TopHair.SetActive(isTopHairVisible);
    }

    public void SetMouthVisible (bool isMouthVisible)
    {
        Mouth.SetActive(isMouthVisible);
    }

    public void ShowEyesSmile()
    {
        EyesNormal.SetActive(false);
        EyesSurprise.SetActive(false);
        EyesSmile.SetActive(true);
    }

    public void ShowEyesSurprise()
    {
        EyesNormal.SetActive(false);
        EyesSmile.SetActive(false);
        EyesSurprise.SetActive(true);
    }

    public void ShowEyesNormal()
    {
        EyesNormal.SetActive(true);
        EyesSmile.SetActive(false);
        EyesSurprise.SetActive(false);
    }

    private void Blink()
    {
        var time = Random.Range(2f, 4.0f);
        // After a random 2 to 4 s delay, the eyes squash to 0.05 height in 0.05 s and back (two
        // yoyo loops, 0.1 s). OnComplete then schedules the next blink, so blinking repeats until
        // it is killed.
        blinkTweener = EyesNormal.transform.DOScaleY(0.05f, 0.05f).SetLoops(2, LoopType.Yoyo).SetDelay(time).OnComplete(Blink);
    }

    /// <summary>
    /// Restores the face saved in OnDisable (first, the authored face saved in Awake) and replays
    /// actualAnimation, since a re-enabled Animator starts from its default state.
    /// </summary>
    private void OnEnable()
    {
        if (animator == null)
            return;
        EyesNormal.SetActive(isEyesNormalActive);
        EyesSmile.SetActive(isEyesSmileActive);
        EyesSurprise.SetActive(isEyesSurpriseActive);
        Mouth.SetActive(isMouthActive);
        animator.Play(actualAnimation);
    }

    /// <summary>
    /// Snapshots activeSelf of the mouth and eyes; Awake also calls this once.
    /// </summary>
    private void OnDisable()
    {
        isMouthActive = Mouth.activeSelf;
        isEyesNormalActive = EyesNormal.activeSelf;
        isEyesSurpriseActive = EyesSurprise.activeSelf;
        isEyesSmileActive = EyesSmile.activeSelf;
    }

    /// <summary>
    /// Needs an Interactable on this object or a parent, with an Animator on its View.
    /// </summary>
    private void Awake()
    {
        interactable = GetComponentInParent<Interactable>();
        animator = interactable.View.GetComponent<Animator>();
        OnDisable();
    }

    private void Start()
    {
    }
}
