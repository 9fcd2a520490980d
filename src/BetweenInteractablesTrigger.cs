/*
 * Tracks trigger contact as one flag: any enter sets it and any exit clears it, without counting
 * overlaps.
 */
using UnityEngine;

public class BetweenInteractablesTrigger : MonoBehaviour
{
    public bool IsTouchingOtherInteractableTrigger;

    private void OnTriggerEnter(Collider other)
    {
        IsTouchingOtherInteractableTrigger = true;
    }

    private void OnTriggerExit(Collider other)
    {
        IsTouchingOtherInteractableTrigger = false;
    }
}
