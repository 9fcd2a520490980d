/*
 * Makes a toy robot walk off after it is dropped. OnDrop arms a wait, and Update watches until the
 * robot has settled, then MoveToRandomLocation locks the interactable, starts the walk animation
 * and a looping sound, and picks a turn rate. Animation events relayed by RobotAnimator then start
 * the per-frame walk and later unlock everything. Picking the robot up again cancels a pending
 * wait.
 */
using DG.Tweening;
using UnityEngine;

public class Robot : MonoBehaviour, IWhileDragAndDropEvents {
    
    public Animator Animator;
    public Transform PivotView;
    public Transform RobotView;

    private Interactable interactable;
    private bool isWaitingToMove;
    private bool isBusy;
    private bool moveRobot;
    private float angle;
    private int frames;
    private int framesGoal = 120;
    private float lastPosY;
    private AudioSource robotClip;

    public void OnDrag() {
        isBusy = false;
        isWaitingToMove = false;
    }

    public void OnDrop() {
        if (isBusy)
            return;
        if (interactable.InteractableStorable.IsStored)
            return;
        isBusy = true;

        isWaitingToMove = true;
    }

    void MoveToRandomLocation() {
        interactable.SetBusy(true);
        interactable.Rigidbody.isKinematic = true;
        Animator.SetBool("AnimateRobot", true);
        robotClip = GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnRobotEnabled, ZenraNia.SoundKitChannel.SFX_CHANNEL);
        robotClip.loop = true;
        // A random turn rate: over the two-second walk the view turns 4 × angle, up to half a turn
        // either way.
        angle = Random.Range(-45f, 45f);
        frames = 0;
    }
    public void MoveRobot() {
        moveRobot = true;
    }
    public void AfterMovingRobot() {
        if (robotClip != null)
            robotClip.loop = false;
        isBusy = false;
        interactable.SetBusy(false);
        interactable.Rigidbody.isKinematic = false;
    }

    void Update() {
        if (isWaitingToMove) {
            Vector3 velocity = interactable.Rigidbody.velocity;

            // The robot counts as settled when its vertical velocity is exactly zero and its
            // height equals the previous frame's; the height is sampled every frame while waiting.
            if (velocity.y == 0) {
                Vector3 position = interactable.transform.position;
                if(position.y == lastPosY) {
                    isWaitingToMove = false;
                    MoveToRandomLocation();
                }
            }
            lastPosY = interactable.transform.position.y;
        } else if (moveRobot) {
            // The turn and the one-unit-per-second backward step scale with delta time, but the
            // walk ends after 121 frames, so its distance depends on the frame rate.
            RobotView.Rotate(0, (angle * Time.deltaTime) * 2, 0);
            transform.position -= RobotView.forward * Time.deltaTime * 1;
            frames++;
            if (frames > framesGoal) {
                moveRobot = false;
                Animator.SetBool("AnimateRobot", false);
            }
        }

    }

    void Start() {
        interactable = GetComponent<Interactable>();
    }
}
