/*
 * Hides the plate's fruit receiver while the plate itself is dragged and restores it on drop.
 */
using UnityEngine;

public class PlateTouch : MonoBehaviour, IWhileDragAndDropEvents
{
    public GameObject FruitReceiver;

    public void OnDrag()
    {
        FruitReceiver.SetActive(false);
    }

    public void OnDrop()
    {
        FruitReceiver.SetActive(true);
    }

	// Use this for initialization
	void Start () {
        FruitReceiver.SetActive(true);
	}
}
