/*
 * Disposing sends a cluster member back to its cluster; anything else dies, with or without
 * respawn. An optional IDisposeEvents on the same object is then told in each case. All references
 * are looked up in Start.
 */
using UnityEngine;

public class InteractableDisposable : MonoBehaviour
{
    public bool RespawnAfterDispose = true;

    private Interactable interactable;
    private InteractableCluster cluster;
    private InteractableDragAndDrop dragAndDrop;
    private IDisposeEvents disposeEvents;

    public void Dispose()
    {
        // Cluster membership takes precedence over RespawnAfterDispose.
        if (cluster != null)
        {
            cluster.AddInteractableToCluster();
        }
        else if (RespawnAfterDispose)
        {
            interactable.DieAndRespawn();
        }
        else
        {
            interactable.Die();
        }

        if(disposeEvents != null)
        {
            disposeEvents.OnDispose();
        }
    }

    void Start()
    {
        interactable = GetComponent<Interactable>();
        cluster = GetComponent<InteractableCluster>();
        disposeEvents = GetComponent<IDisposeEvents>();
    }
}

public interface IDisposeEvents
{
    void OnDispose();
}
