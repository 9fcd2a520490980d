/*
 * Gives the object a random starting yaw from 0 to 359° and swings it forever between that angle
 * and 30° less, three seconds per leg; a start of 200 swings between 200° and 170°.
 */
using ZenraNia;
using UnityEngine;
using DG.Tweening;

public class BalloonsDance : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        int rndStart = UnityEngine.Random.Range(0, 360);
        Vector3 rotate = new Vector3(0, rndStart - 30, 0);
        transform.rotation = Quaternion.Euler(new Vector3(0, rndStart, 0));
        transform.DOLocalRotate(rotate, 3.0f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
    }
}
