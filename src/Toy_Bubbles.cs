/*
 * Emits bubbles only while the toy is dragged: the particle system plays on drag and stops on
 * drop.
 */
using UnityEngine;

public class Toy_Bubbles : MonoBehaviour, IWhileDragAndDropEvents
{

    public GameObject BubblesEmitter;
    public void OnDrag()
    {
        BubblesEmitter.GetComponent<ParticleSystem>().Play();
    }

    public void OnDrop()
    {
        BubblesEmitter.GetComponent<ParticleSystem>().Stop();
    }

    // Use this for initialization
    void Start()
    {

    }
}
