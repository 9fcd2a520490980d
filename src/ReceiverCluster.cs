using UnityEngine;
using UnityEngine.EventSystems;

//This class define the icon which, which you drag an item over it, it will be selected and it will be interacted when you release the UI touch
public class ReceiverCluster : MonoBehaviour, IDragAndDropEvents
{

    public Transform ClusterGroup;
    public int MaxClusterMembers;

    public Vector3 FirstMemberLocalPosition;
    public Vector3 MembersLocalRotation;

    public float SeparationBetweenMembersInX;

    public bool HideMembers = false;

    public bool IsCovered = false; //If its true, will no react until the door is open

    public AudioClip OnCollectedInteractableClip;
    public AudioClip OnReleasedInteractableClip;

    int actualClusterMembers;

    public Door OwnerDoor;
    //Check if there is someone over
    public void OnDraggingOver(Interactable interactable)
    { }

    //Check is nobody is over
    public void OnDragExit(Interactable interactable)
    { }

    //If the user releases the touch over, it will recolect the cluster and put it inside if there is still space
    public bool OnDragEndedOverThis(Interactable interactable)
    {
        // A closed owner door blocks collecting; with no door set, IsCovered alone does not block
        // anything here.
        if ((OwnerDoor != null) && (!OwnerDoor.GetIfDoorOpen()))
            return false;

        // Only members that belong to this cluster are taken back; members of another cluster are
        // refused.
        if (interactable.InteractableCluster != null && interactable.InteractableCluster.ParentCluster == this)
        {
            CollectInteractableCluster(interactable.InteractableCluster);
            return true;
        }

        return false;
    }

    //Release the sell asking to the las child to release its own cell (to set well the local rotation on that element
    public void ReleaseInteractableCluster(PointerEventData eventData)
    {
        if (actualClusterMembers > 0)
        {
            if (OnReleasedInteractableClip != null)
            {
                GameManager.instance.soundKit.PlayClip(OnReleasedInteractableClip, ZenraNia.SoundKitChannel.SFX_CHANNEL);
            }
            else
            {
                GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnDrag, ZenraNia.SoundKitChannel.SFX_CHANNEL);
            }

            // Members are released last-in first-out, always the last child of ClusterGroup, so
            // release order mirrors collect order.
            Interactable cellToRelease = ClusterGroup.GetChild(ClusterGroup.childCount - 1).GetComponent<Interactable>();

            if (HideMembers)
            {
                cellToRelease.gameObject.SetActive(true);
            }

            if (cellToRelease.InteractableCluster != null)
                cellToRelease.InteractableCluster.ReleaseFromCluster(eventData);

            // The count only drops when there was a member, so it never goes below zero.
            actualClusterMembers--;
        }
    }

    //Set the new cell as child to the actual last one
    public void CollectInteractableCluster(InteractableCluster interactableCluster, bool isStart = false)
    {
        // A MaxClusterMembers of zero means the cluster accepts nothing; a full cluster silently
        // ignores the member.
        if (MaxClusterMembers != 0 && actualClusterMembers < MaxClusterMembers)
        {
            if (OnCollectedInteractableClip != null && !isStart)
            {
                GameManager.instance.soundKit.PlayClip(OnCollectedInteractableClip, ZenraNia.SoundKitChannel.SFX_CHANNEL);
            }

            actualClusterMembers++;

            // Members line up along X from the first slot, e.g. first position x 0 and separation
            // 0.5 put the third member at x 1.0.
            Vector3 newLocalPosition = FirstMemberLocalPosition + new Vector3(SeparationBetweenMembersInX * (actualClusterMembers - 1), 0, 0);

            //Recolect the last member
            interactableCluster.CollectInCluster(newLocalPosition, MembersLocalRotation);

            if (HideMembers)
            {
                interactableCluster.gameObject.SetActive(false);
            }
        }
    }

    //Collect every member already placed in the group when this scene is loaded.
    void Start()
    {
        // Children already in the group are counted as members at start, without the collect
        // sound.
        for (int i = 0; i < ClusterGroup.childCount; i++)
        {
            InteractableCluster interactableCluster = ClusterGroup.GetChild(i).GetComponent<InteractableCluster>();
            CollectInteractableCluster(interactableCluster, true);

            if (HideMembers)
            {
                interactableCluster.gameObject.SetActive(false);
            }
        }
    }
}
