/*
 * Keeps up to seven balloons as a stack: the array holds them, and actualBalloons counts the
 * filled slots, so the top is at actualBalloons - 1. A release pops the top and hands it the drag,
 * and a collect pushes a balloon back and hides it. After a release, ShowNextBalloon reveals the
 * new top two seconds later with smoke and a pop-in tween. Start collects the group's existing
 * children and shows the top one.
 */
using System.Collections;
using System.Collections.Generic;
using ZenraNia;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class BalloonReceiver : MonoBehaviour
{
    public Transform BalloonGroup;
    BalloonInteractable[] balloons;
    int actualBalloons;
    /// <summary>
    /// Capacity of the stack. Start sizes the array from this value, so it has to be set before
    /// Start runs.
    /// </summary>
    int maxBalloons = 7;

    public void ReleaseInteractableCluster(PointerEventData eventData)
    {
        if (actualBalloons > 0)
        {
            BalloonInteractable balloon = balloons[actualBalloons - 1];
            balloon.ReleaseFromCluster(eventData);
            // Clears the popped slot, then shrinks the count.
            balloons[actualBalloons - 1] = null;
            actualBalloons--;

            StartCoroutine(ShowNextBalloon());
        }
    }

    public void CollectInteractableCluster(BalloonInteractable balloon)
    {
        if (maxBalloons != 0)
        {
            // When the stack is full, the balloon is neither stored nor passed to
            // CollectInCluster, so it stays where it is.
            if (actualBalloons < maxBalloons)
            {
                actualBalloons++;
                balloons[actualBalloons - 1] = balloon;
                balloon.CollectInCluster(Vector3.zero);
                // A balloon back in an emptied dispenser is its new top one, shown as after a release.
                if (actualBalloons == 1 && BalloonGroup.childCount == 1)
                {
                    StartCoroutine(ShowNextBalloon());
                }
            }
        }
    }

    // Use this for initialization
    void Start ()
    {
        balloons = new BalloonInteractable[maxBalloons];
        // Collects every child of BalloonGroup in sibling order, up to maxBalloons.
        // CollectInCluster hides each one.
        for(int i = 0; i < BalloonGroup.childCount; i++)
        {
            CollectInteractableCluster(BalloonGroup.GetChild(i).GetComponent<BalloonInteractable>());
        }

        // Needs the group to start with at least maxBalloons children, since only then is index
        // maxBalloons - 1 filled. That top balloon is the one made visible.
        balloons[maxBalloons-1].GetComponent<Interactable>().View.SetActive(true);
    }

    public void SetBalloonsArray()
    {
        // Overwrites slots 0 to childCount - 1 with the children in sibling order. It leaves
        // actualBalloons and any later slots unchanged.
        for(int i=0; i < BalloonGroup.childCount; i++)
        {
            balloons[i] = BalloonGroup.GetChild(i).GetComponent<BalloonInteractable>();
        }
    }

    IEnumerator ShowNextBalloon()
    {
        yield return new WaitForSeconds(2.0f);

        // Checks the count again after the wait, because collects and releases can change it in
        // the meantime.
        if (actualBalloons > 0)
        {
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnSmoke, SoundKitChannel.SFX_CHANNEL);
            Vector3 effectPos = Camera.main.WorldToScreenPoint(transform.position);
            // The smoke is placed in screen pixels, 10 to the right of and 120 above the
            // receiver's projected position.
            effectPos.y += 120;
            effectPos.x += 10;
            EffectsController.instance.ShowSmokeParticles(effectPos);

            BalloonInteractable balloon = balloons[actualBalloons - 1];
            Interactable interactable = balloon.GetComponent<Interactable>();
            // The view starts at 0.8 scale and 120° yaw; a zero-duration DOLocalRotate applies at
            // once. It then tweens to full scale and 30° over one second.
            interactable.View.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            interactable.View.transform.DOLocalRotate(new Vector3(0, 120, 0), 0);
            interactable.View.SetActive(true);
            interactable.View.transform.DOScale(Vector3.one, 1).SetEase(Ease.OutElastic);
            interactable.View.transform.DOLocalRotate(new Vector3(0, 30, 0), 1).SetEase(Ease.OutBack);
        }
    }
}
