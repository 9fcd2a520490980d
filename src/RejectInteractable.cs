/*
 * Pushes away interactables dropped on it unless their type is allowed.
 */
using UnityEngine;

public class RejectInteractable : MonoBehaviour, IDragAndDropEvents {

    public Vector3 RejectionMultiplier;
    public float RejectionForce;
    public InteractableType[] AllowedTypes;

    public void OnDraggingOver(Interactable interactable)
    {
        
    }

    public void OnDragExit(Interactable interactable)
    {
        
    }

    public bool OnDragEndedOverThis(Interactable interactable)
    {
        // An allowed type returns false and gets no force. Otherwise the push points from the
        // object toward its parent's origin, scaled per axis by RejectionMultiplier and then by
        // RejectionForce. For example, local position (3, 4, 0) with multiplier (1, 0, 1) gives
        // (-0.6, 0, 0) times the force. An empty AllowedTypes rejects every type, and at the
        // origin the direction is zero.
        bool matchFound = false;
        for (int i = 0; i < AllowedTypes.Length; i++)
        {
            if (interactable.InteractableType == AllowedTypes[i])
            {
                matchFound = true;
            }
        }

        if (matchFound)
            return false;

        var dirFlung = -interactable.transform.localPosition.normalized;
        dirFlung.x = dirFlung.x * RejectionMultiplier.x;
        dirFlung.y = dirFlung.y * RejectionMultiplier.y;
        dirFlung.z = dirFlung.z * RejectionMultiplier.z;

        interactable.Rigidbody.AddForce(dirFlung * RejectionForce);
        return true;

    }
}
