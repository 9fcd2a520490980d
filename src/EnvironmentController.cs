/*
 * Loops one background car at a time across the street. MoveCar shows a random car, places it at
 * one end and tweens its X to the other end after a random wait. The tween's completion calls
 * MoveCar again, so the loop keeps running until it is paused. PauseCars blocks new passes and
 * schedules ResumeCars, which restarts the loop with a fourth car allowed.
 */
using UnityEngine;
using DG.Tweening;

public class EnvironmentController : MonoBehaviour
{
    DG.Tweening.Tween carTween;
    public Transform[] cars = new Transform[3];
    Transform carMoving;

    Vector3 leftPosition = new Vector3(-19.5f, 0, 11.4f);
    Vector3 rightPosition = new Vector3(+76f, 0, 15.6f);
    bool carsPaused;
    int direction;
    int TotalCars = 3;
    private void MoveCar()
    {
        // While paused, a finishing tween's OnComplete lands here and the loop stops until
        // ResumeCars restarts it.
        if (carsPaused)
            return;//when introducer is waiting

        for (int i = 0; i < TotalCars; i++)
        {
            cars[i].gameObject.SetActive(false);
        }

        // Random.Range with ints excludes the upper bound, so with TotalCars at 3 the index is 0,
        // 1 or 2.
        carMoving = cars[UnityEngine.Random.Range(0, TotalCars)];
        carMoving.gameObject.SetActive(true);
        if (carTween != null)
        {
            carTween.Kill();
        }

        // Yields 0 or 1; 1 drives from leftPosition to rightPosition, and 0 drives the reverse,
        // turned 180 degrees.
        direction = UnityEngine.Random.Range(0, 2);
        float dest;
        if (direction == 1)
        {
            //moving right

            carMoving.position = leftPosition;
            carMoving.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            dest = rightPosition.x;

        }
        else
        {
            //moving left

            carMoving.position = rightPosition;
            carMoving.rotation = Quaternion.Euler(new Vector3(0, 180f, 0));
            dest = leftPosition.x;
        }

        // Each pass lasts 10 s after a random 2 to 6 s wait, then re-enters MoveCar for the next
        // pass.
        carTween = carMoving.DOLocalMoveX(dest, 10f).SetDelay(UnityEngine.Random.Range(2f, 6)).
          SetEase(Ease.InOutQuad).OnComplete(MoveCar);

    }


    public void PauseCars()
    {
        //When introduction

        carsPaused = true;


        if (direction == 1)
        {
            

            //When car is aready crossing to the character
            if (carMoving.position.x < -7f)
            {
                // Only a right-moving car still left of x = -7 is stopped here, frozen in place.
                // Any other car keeps driving, and its completion meets the paused check.
                if (carTween != null)
                {
                    carTween.Kill();
                }

            }
        }



        Invoke("ResumeCars", 15.5F);
    }


    public void ResumeCars()
    {
        carsPaused = false;
      
        if (carTween != null)
        {
            carTween.Kill();

        }

        // From here on indices 0 to 3 are drawn, so cars must hold at least four transforms.
        TotalCars = 4;
        MoveCar();
    }


    // Use this for initialization
    void Start()
    {
        MoveCar();
    }

}
