/*
 * Manages a storage spot with numbered slots for small, medium and big items; extra-large items
 * reuse the big slots when allowed. A drop takes the lowest free slot of the item's size, moves
 * the item there and tells an optional listener; a release frees that slot again. Only one size
 * may be held at a time, tracked with a running count, and the slot flags exist only after Start
 * has run.
 */
using UnityEngine;

/// <summary>
/// NULL marks a receiver that currently holds nothing.
/// </summary>
public enum StorableSize { NULL = -1, SMALL, MEDIUM, BIG, EXTRA_LARGE };

public interface IReceiverStorableEvents
{
    void OnStoredInteractable(Interactable interactable);
    void OnReleasedInteractable(Interactable interactable);
}

//This class define the icon which, which you drag an item over it, it will be selected and it will be interacted when you release the UI touch
public class ReceiverStorable : MonoBehaviour, IDragAndDropEvents
{
    /// <summary>
    /// Each array lists slot positions for one size; the index into it is the slot number stored on
    /// the item.
    /// </summary>
    public Transform[] DestinationsSmall;
    public Transform[] DestinationsMedium;
    public Transform[] DestinationsBig;

    public InteractableStorable[] InteractablesStoredOnStart;

    public Door OwnerDoor;

    public float ReleasePositionInZ;
    public bool IsCovered = false; //If its true, will no react until the door is open

    public bool AllowExtraLarge = false;

    /// <summary>
    /// Parallel to the destination arrays: true means the slot is free.
    /// </summary>
    bool[] AvailableSpacesSmall;
    bool[] AvailableSpacesMedium;
    bool[] AvailableSpacesBig;

    /// <summary>
    /// The size of whatever is stored now; a different size is refused until the count drops back
    /// to zero.
    /// </summary>
    StorableSize storedInteractableSize = StorableSize.NULL;

    IReceiverStorableEvents eventsReceiver;

    int numInteractablesStored = 0;

    //Check if there is someone over
    public void OnDraggingOver(Interactable interactable)
    { }

    //Check is nobody is over
    public void OnDragExit(Interactable interactable)
    { }

    //If the user releases the touch over, it will store the interactable if there is still space
    public bool OnDragEndedOverThis(Interactable interactable)
    {
        if (interactable.InteractableStorable != null)
        {
            Vector3 destination = Vector3.zero;

            // Returns the lowest free index for this size, or -1 when all are taken or extra-large
            // is not allowed.
            int freePositionIndex = GetFreePosition(interactable.InteractableStorable.Size);

            if (freePositionIndex < 0)
            {
                //No place left
                return false;
            }
            else
            {
                interactable.InteractableStorable.OrderInReceiver = freePositionIndex;

                //Set the destination depending on the size
                switch (interactable.InteractableStorable.Size)
                {
                    case StorableSize.SMALL:
                        // Mixing sizes is refused: with one MEDIUM stored, a SMALL drop returns
                        // false here even if small slots are free.
                        if (storedInteractableSize == StorableSize.MEDIUM || storedInteractableSize == StorableSize.BIG || storedInteractableSize == StorableSize.EXTRA_LARGE)
                            return false;

                        // Caps the total count at the number of slots of this size.
                        if (numInteractablesStored >= DestinationsSmall.Length)
                            return false;

                        destination = DestinationsSmall[freePositionIndex].position;
                        AvailableSpacesSmall[freePositionIndex] = false;
                        break;
                    case StorableSize.MEDIUM:
                        if (storedInteractableSize == StorableSize.SMALL || storedInteractableSize == StorableSize.BIG || storedInteractableSize == StorableSize.EXTRA_LARGE)
                            return false;

                        if (numInteractablesStored >= DestinationsMedium.Length)
                            return false;

                        destination = DestinationsMedium[freePositionIndex].position;
                        AvailableSpacesMedium[freePositionIndex] = false;
                        break;
                    case StorableSize.BIG:
                        if (storedInteractableSize == StorableSize.SMALL || storedInteractableSize == StorableSize.MEDIUM || storedInteractableSize == StorableSize.EXTRA_LARGE)
                            return false;

                        if (numInteractablesStored >= DestinationsBig.Length)
                            return false;

                        destination = DestinationsBig[freePositionIndex].position;
                        AvailableSpacesBig[freePositionIndex] = false;
                        break;

                    // Extra-large shares the big slots and flags, but the size rule below keeps it
                    // from being held together with BIG.
                    case StorableSize.EXTRA_LARGE:
                        if (!AllowExtraLarge)
                            return false;

                        if (storedInteractableSize == StorableSize.SMALL || storedInteractableSize == StorableSize.MEDIUM || storedInteractableSize == StorableSize.BIG)
                            return false;

                        if (numInteractablesStored >= DestinationsBig.Length)
                            return false;

                        destination = DestinationsBig[freePositionIndex].position;
                        AvailableSpacesBig[freePositionIndex] = false;
                        break;
                }

                // Recorded only after all checks pass, so a refused drop leaves the current size
                // unchanged.
                storedInteractableSize = interactable.InteractableStorable.Size;

                interactable.InteractableStorable.SetOwners(this, OwnerDoor);
                // false here, whereas items stored in Start pass true.
                interactable.InteractableStorable.StoreInPosition(destination, false);

                // Counted after the move, before the listener hears about it.
                numInteractablesStored++;

                if (eventsReceiver != null)
                {
                    eventsReceiver.OnStoredInteractable(interactable);
                }

                return true;
            }
        }

        return false;
    }

    public void SetEventsReceiver(IReceiverStorableEvents newEventsReceiver)
    {
        eventsReceiver = newEventsReceiver;
    }

    /// <summary>
    /// Undoes a store: frees the item's slot, clears its slot number and lowers the count. For
    /// example, with two SMALL items stored, releasing one leaves a count of 1 and the size still
    /// SMALL; releasing the second resets it to NULL.
    /// </summary>
    public void OnReleasedStorable(Interactable interactable)
    {
        numInteractablesStored--;

        // Must run before OrderInReceiver is reset below, because the slot to free is read from
        // it.
        SetAvailableSpace(interactable.InteractableStorable, true);

        interactable.InteractableStorable.OrderInReceiver = -1;

        if (numInteractablesStored <= 0)
        {
            storedInteractableSize = StorableSize.NULL;
        }

        if (eventsReceiver != null)
            eventsReceiver.OnReleasedInteractable(interactable);
    }

    /// <summary>
    /// The first free slot in index order, so slots fill from index 0 upward. Sizes without a case,
    /// such as NULL, fall through to -1.
    /// </summary>
    int GetFreePosition(StorableSize size)
    {
        //Check in the desired array which one is free
        switch (size)
        {
            case StorableSize.SMALL:
                for (int i = 0; i < DestinationsSmall.Length; i++)
                {
                    if (AvailableSpacesSmall[i])
                        return i;
                }
                break;
            case StorableSize.MEDIUM:
                for (int i = 0; i < DestinationsMedium.Length; i++)
                {
                    if (AvailableSpacesMedium[i])
                        return i;
                }
                break;
            case StorableSize.BIG:
                for (int i = 0; i < DestinationsBig.Length; i++)
                {
                    if (AvailableSpacesBig[i])
                        return i;
                }
                break;
            case StorableSize.EXTRA_LARGE:
                if (!AllowExtraLarge)
                    return -1;

                for (int i = 0; i < DestinationsBig.Length; i++)
                {
                    if (AvailableSpacesBig[i])
                        return i;
                }
                break;
        }

        return -1;
    }

    /// <summary>
    /// Writes one flag in the array matching the item's size, using its slot number as index;
    /// extra-large writes into the big array.
    /// </summary>
    void SetAvailableSpace(InteractableStorable interactableStorable, bool isAvailable)
    {
        switch (interactableStorable.Size)
        {
            case StorableSize.SMALL:
                // Slot numbers at or past the array length are ignored: with two small slots, slot
                // 3 changes nothing.
                if(AvailableSpacesSmall.Length > interactableStorable.OrderInReceiver)
                    AvailableSpacesSmall[interactableStorable.OrderInReceiver] = isAvailable;
                break;
            case StorableSize.MEDIUM:
                if(AvailableSpacesMedium.Length > interactableStorable.OrderInReceiver)
                    AvailableSpacesMedium[interactableStorable.OrderInReceiver] = isAvailable;
                break;
            case StorableSize.BIG:
                if (AvailableSpacesBig.Length > interactableStorable.OrderInReceiver)
                    AvailableSpacesBig[interactableStorable.OrderInReceiver] = isAvailable;
                break;
            case StorableSize.EXTRA_LARGE:
                if (AvailableSpacesBig.Length > interactableStorable.OrderInReceiver)
                    AvailableSpacesBig[interactableStorable.OrderInReceiver] = isAvailable;
                break;
        }
    }

    //Prepare the free spaces and store the initial interactables when this scene is loaded.
    void Start()
    {
        // All flags start free; each array's length matches its destination array so indices line
        // up.
        AvailableSpacesSmall = new bool[DestinationsSmall.Length];
        AvailableSpacesMedium = new bool[DestinationsMedium.Length];
        AvailableSpacesBig = new bool[DestinationsBig.Length];

        for (int i = 0; i < AvailableSpacesSmall.Length; i++)
        {
            AvailableSpacesSmall[i] = true;
        }

        for (int i = 0; i < AvailableSpacesMedium.Length; i++)
        {
            AvailableSpacesMedium[i] = true;
        }

        for (int i = 0; i < AvailableSpacesBig.Length; i++)
        {
            AvailableSpacesBig[i] = true;
        }

        // Items listed here stay where they are placed in the scene instead of moving to a
        // destination.
        for (int i = 0; i < InteractablesStoredOnStart.Length; i++)
        {
            InteractablesStoredOnStart[i].SetOwners(this, OwnerDoor);
            InteractablesStoredOnStart[i].StoreInPosition(InteractablesStoredOnStart[i].transform.position, true);
            // Their position in this list becomes their slot number, so two pre-stored SMALL items
            // take slots 0 and 1.
            InteractablesStoredOnStart[i].OrderInReceiver = i;
            SetAvailableSpace(InteractablesStoredOnStart[i], false);
            numInteractablesStored++;
            // After the loop this holds the last listed item's size.
            storedInteractableSize = InteractablesStoredOnStart[i].Size;
        }
    }
}
