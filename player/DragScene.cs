// One working example of each shared drag mechanic, in the left halves of the kitchen (food, drink, the bin, a
// cupboard, a stack, a table that rejects, an item that changes on drag) and the bedroom (wardrobe, hats, toy, clothes, drawer).
using UnityEngine;
using static SceneKit;

/// <summary>
/// Sets up working drag-and-drop furniture and items in the kitchen and the bedroom. Receivers are
/// box colliders on layer 13 with a component whose fields are set by name. Storage places are made
/// as transforms first, then items are put at their local positions and listed on the receiver
/// together with its owning door. A door is a 2D touch collider whose Door component moves the
/// door's transform and switches a receiver's detector. Solid boxes give the furniture bodies that
/// items land on.
/// </summary>
public static class DragScene
{
    public static void Build(Transform rooms)
    {
        // Transform.Find returns null when no child has that name, and .gameObject then throws, so
        // these rooms must already exist under rooms.
        Kitchen(rooms.Find("Kitchen").gameObject);
        Bedroom(rooms.Find("Bedroom").gameObject);
    }

    static void Kitchen(GameObject room)
    {
        // The shelf (upper half) is made before its door: its Start stores the cups before the door's Start switches it off.
        GameObject cupboard = Make("Cupboard", room, -3.5f, 0f, 0.9f);
        Solid("CupboardTop", cupboard, new Vector3(0f, 1.55f, 0f), new Vector3(1f, 0.1f, 0.6f));
        // The shelf is a trigger box spanning y 0.8 to 1.6. Its three small places sit at x -0.3,
        // 0 and 0.3, and its two medium places at -0.15 and 0.15, all at y 0.85. It has no big
        // places.
        ReceiverStorable shelf = Receiver<ReceiverStorable>("Shelf", cupboard, new Vector3(0f, 1.2f, -0.2f), new Vector3(1f, 0.8f, 1f), false,
            "DestinationsSmall", Places("SmallPlace", cupboard, 3, 0.85f), "DestinationsMedium", Places("MediumPlace", cupboard, 2, 0.85f),
            "DestinationsBig", new Transform[0], "IsCovered", true, "ReleasePositionInZ", -1.5f);
        InteractableStorable[] cups = new InteractableStorable[2];
        for (int i = 0; i < cups.Length; i++)
        {
            // Places and cups are both children of the cupboard, so copying a place's local
            // position puts Cup1 and Cup2 exactly on the first two small places.
            Vector3 at = shelf.DestinationsSmall[i].localPosition;
            cups[i] = Storable(Item("Cup" + (i + 1), cupboard, at.x, at.y, at.z, InteractableType.NONE, 0.2f, 0.25f), StorableSize.SMALL);
        }
        // The pivot sits at the cupboard's left edge and the view is offset 0.5 to the right of
        // it, so turning DoorPivot swings the door about that edge.
        GameObject hinge = Make("DoorPivot", cupboard, -0.5f, 0f, -0.35f);
        Add<SpriteRenderer>(Make("DoorView", hinge, 0.5f, 0.8f), "sprite", Sprite("CupboardDoor"));
        // Closed, the touch box covers the door front at (0, 0.8, -0.4). Open, it moves to (-0.9,
        // 0.8, -0.8) with x scaled to 0.3, a thin strip where the swung door stands.
        Door door = Doorway(cupboard, hinge, new Vector3(0f, 0.8f, -0.4f), new Vector3(-0.9f, 0.8f, -0.8f), new Vector3(0.3f, 1f, 1f), new Vector2(1f, 1.6f), shelf.gameObject);
        Set(shelf, "InteractablesStoredOnStart", cups, "OwnerDoor", door);

        // A full stack of two plates on the lower shelf, its third plate on the cupboard. The members are children of the
        // group at start, collected in place so that the last child is the top of the stack.
        GameObject stack = Make("PlateStack", cupboard, 0f, 0.05f, 0f);
        // Plate1 and Plate2 are placed at x -0.2 and 0.1, the same spots FirstMemberLocalPosition
        // (-0.2) plus one SeparationBetweenMembersInX (0.3) gives. With MaxClusterMembers 2, the
        // stack starts full.
        GameObject group = Make("ClusterGroup", stack);
        ReceiverCluster cluster = Receiver<ReceiverCluster>("ReceiverCluster", stack, new Vector3(0f, 0.35f, -0.2f), new Vector3(1f, 0.7f, 1f), false,
            "ClusterGroup", group.transform, "MaxClusterMembers", 2, "FirstMemberLocalPosition", new Vector3(-0.2f, 0f, 0f),
            "SeparationBetweenMembersInX", 0.3f, "MembersLocalRotation", new Vector3(0f, 0f, 10f), "OwnerDoor", door, "IsCovered", true);
        for (int i = 0; i < 3; i++)
        {
            // Plate3 sits at y 1.6, the top face of CupboardTop (1.55 + 0.1 / 2).
            Interactable plate = i < 2 ? Item("Plate" + (i + 1), group, -0.2f + 0.3f * i, 0f, 0f, InteractableType.NONE, 0.25f, 0.1f)
                : Item("Plate3", cupboard, 0.3f, 1.6f, 0f, InteractableType.NONE, 0.25f, 0.1f);
            Add<InteractableCluster>(plate.gameObject, "ParentCluster", cluster, "SetAsFirstSiblingWhenCollected", false);
            // Every plate gets InteractableDisposable, as the banana does.
            plate.gameObject.AddComponent<InteractableDisposable>();
        }
        // The drag strip covers the stack's lower 0.3 and is tied to the cluster. This gives a
        // touch area for the stack as a whole.
        Add<DragAndDropFromCluster>(Add<BoxCollider2D>(Make("DragAndDropFromCluster", stack, 0f, 0.1f), "size", new Vector2(1f, 0.3f)).gameObject, "Cluster", cluster);

        GameObject table = Make("Table", room, -1.3f, 0f, -2f);
        // The table top is solid (not a trigger) and spans y 0 to 0.8, which is why Soup, Milk and
        // Banana start at y 0.8. Only BOWL, GLASS and FRUIT are allowed there; Broccoli, a
        // COOKING_INGREDIENT, is placed on the floor instead.
        Receiver<RejectInteractable>("TableTop", table, new Vector3(0f, 0.4f, 0f), new Vector3(1.5f, 0.8f, 0.8f), true,
            "AllowedTypes", new[] { InteractableType.BOWL, InteractableType.GLASS, InteractableType.FRUIT },
            "RejectionMultiplier", new Vector3(2f, 0f, 0f), "RejectionForce", 300f);
        Storable(Item("Pot", room, -3.6f, 0f, -2.2f, InteractableType.NONE, 0.4f, 0.3f), StorableSize.MEDIUM);
        Food(Item("Soup", room, -1.75f, 0.8f, -2f, InteractableType.BOWL, 0.4f, 0.25f), true, false);
        Food(Item("Milk", room, -1.3f, 0.8f, -2f, InteractableType.GLASS, 0.2f, 0.35f, true), true, true);
        Food(Item("Banana", room, -0.85f, 0.8f, -2f, InteractableType.FRUIT, 0.3f, 0.15f), true, false).gameObject.AddComponent<InteractableDisposable>();
        Food(Item("Broccoli", room, -0.25f, 0f, -2f, InteractableType.COOKING_INGREDIENT, 0.3f, 0.3f), false, false);
        Interactable ladle = Item("Ladle", room, -0.4f, 0f, 1f, InteractableType.NONE, 0.15f, 0.5f);
        // At drag start the ladle's view grows to 1.3 times its size and turns 30 degrees about z.
        Add<ChangeTransformOnDrag>(ladle.gameObject, "InteractableViewTransform", ladle.View.transform, "ScaleOnStartDrag", new Vector3(1.3f, 1.3f, 1.3f),
            "RotationOnStartDrag", new Vector3(0f, 0f, 30f));

        // The receiver reaches above the bin's body, where things are held over it.
        Bin bin = Receiver<Bin>("Bin", room, new Vector3(-1.4f, 0.8f, 0.8f), new Vector3(1f, 1.6f, 0.8f), false,
            "BinTopRotationOpen", new Vector3(-70f, 0f, 0f), "BinTopPositionOpen", new Vector3(0f, 0.25f, 0.35f), "BinTopPositionClosed", new Vector3(0f, 0.1f, 0f));
        // The lid's view starts at y 0.1, the same as BinTopPositionClosed.
        Make("BinTopView", bin.gameObject, 0f, 0.1f);
        // The body's centre is 0.8 - 0.35 = 0.45 above the floor, so its 0.9 height spans y 0 to
        // 0.9. The receiver's box spans 0 to 1.6, so it covers the body as well as the space above
        // it.
        Solid("BinBody", bin.gameObject, new Vector3(0f, -0.35f, 0f), new Vector3(0.7f, 0.9f, 0.7f));
        Wire(bin);
    }

    static void Bedroom(GameObject room)
    {
        GameObject wardrobe = Make("Wardrobe", room, -3.3f, 0f, 1f);
        Solid("WardrobeBack", wardrobe, new Vector3(0f, 1.2f, 0.35f), new Vector3(1.4f, 2.4f, 0.1f));
        // The rail has only three medium places, at x -0.3, 0 and 0.3 and y 0.6. It releases items
        // further forward (z -2) than the kitchen shelf does (-1.5).
        ReceiverStorable rail = Receiver<ReceiverStorable>("Rail", wardrobe, new Vector3(0f, 1.1f, 0f), new Vector3(1.4f, 2f, 0.6f), false,
            "DestinationsSmall", new Transform[0], "DestinationsMedium", Places("MediumPlace", wardrobe, 3, 0.6f), "DestinationsBig", new Transform[0],
            "IsCovered", true, "ReleasePositionInZ", -2f);
        Vector3 at = rail.DestinationsMedium[0].localPosition;
        Interactable pyjamas = Item("Pyjamas", wardrobe, at.x, at.y, at.z, InteractableType.NONE, 0.4f, 0.5f);
        Wearable(pyjamas, "IsWearableOnHand", false, "IsWearableOnBody", true, "PositionOnWearingBody", new Vector3(0f, -0.2f, -0.05f));
        InteractableStorable stored = Storable(pyjamas, StorableSize.MEDIUM);
        // The door's transform sits at the wardrobe's top, with its view hanging 1.2 below it, so
        // it turns about its top edge. Open, the touch box moves up to y 2.3 and flattens to 0.1
        // of its height.
        GameObject front = Make("WardrobeDoor", wardrobe, 0f, 2.4f, -0.35f);
        Add<SpriteRenderer>(Make("DoorView", front, 0f, -1.2f), "sprite", Sprite("WardrobeDoor"));
        Door door = Doorway(wardrobe, front, new Vector3(0f, 1.2f, -0.4f), new Vector3(0f, 2.3f, -0.4f), new Vector3(1f, 0.1f, 1f), new Vector2(1.4f, 2.2f), rail.gameObject);
        Add<WardrobeDoorAnimation>(door.gameObject, "WardrobeDoor", front.transform, "WardrobeRod", Make("WardrobeRod", wardrobe, 0f, 2.437732f).transform,
            "WardrobeEyes", Make("WardrobeEyes", wardrobe, 0f, 2f, -0.45f).transform);
        Set(rail, "InteractablesStoredOnStart", new[] { stored }, "OwnerDoor", door);

        GameObject chest = Make("Chest", room, -1.6f, 0f, 1f);
        Solid("ChestBody", chest, new Vector3(0f, 0.4f, 0f), new Vector3(1.2f, 0.8f, 0.6f));
        GameObject drawer = Make("Drawer", chest, 0f, 0.6f, -0.3f);
        Add<SpriteRenderer>(drawer, "sprite", Sprite("Drawer"));
        // A null detector gives an empty DetectorsActivatedWhenOpened, so opening the drawer
        // switches no receiver.
        Door drawerDoor = Doorway(chest, drawer, new Vector3(0f, 0.6f, -0.35f), new Vector3(0f, 0.6f, -0.85f), Vector3.one, new Vector2(0.9f, 0.3f), null);
        // With no opening angle, the drawer slides on z from -0.3 to -0.8. Its touch box moves by
        // the same 0.5, from -0.35 to -0.85.
        Set(drawerDoor, "IsDrawer", true, "DoorOpenedAngle", Vector3.zero,
            "DrawerPositionOpened", new Vector3(0f, 0.6f, -0.8f), "DrawerPositionClosed", new Vector3(0f, 0.6f, -0.3f));

        Wearable(Item("Cap", room, -3.2f, 0f, -2.6f, InteractableType.NONE, 0.3f, 0.2f), "IsWearableOnHand", false, "IsWearableOnHead", true);
        Wearable(Item("Beanie", room, -2.6f, 0f, -2.6f, InteractableType.HAT_SLEEP, 0.3f, 0.25f), "IsWearableOnHand", false, "IsWearableOnHead", true,
            "HideHair", true, "PositionOnWearingHead", new Vector3(0f, -0.1f, 0f));
        Wearable(Item("Teddy", room, -2f, 0f, -2.6f, InteractableType.PLUSH, 0.25f, 0.3f), "PositionOnWearingHand", new Vector3(0.1f, 0f, -0.1f),
            "RotationOnWearingHand", new Vector3(0f, 30f, -20f));
    }

    /// <summary>
    /// Every item is as deep as it is wide; back is passed through to Kids.Make unchanged.
    /// </summary>
    static Interactable Item(string name, GameObject parent, float x, float y, float z, InteractableType type, float width, float height, bool back = false)
    {
        return Kids.Make(name, parent, new Vector3(x, y, z), type, new Vector3(width, height, width), false, back);
    }

    /// <summary>
    /// The three views take sprites named from the item, e.g. "SoupFoodView1" to "SoupFoodView3".
    /// They are parented to the item's view.
    /// </summary>
    static InteractableEatable Food(Interactable item, bool liked, bool drink)
    {
        GameObject[] views = new GameObject[3];
        for (int i = 0; i < views.Length; i++)
        {
            views[i] = Add<SpriteRenderer>(Make("FoodView" + (i + 1), item.View), "sprite", Sprite(item.name + "FoodView" + (i + 1))).gameObject;
        }
        return Add<InteractableEatable>(item.gameObject, "IsEmpty", false, "FoodViews", views, "AlternativeViews", new GameObject[0],
            "CharactersLikeIt", liked, "IsDrink", drink);
    }

    static InteractableStorable Storable(Interactable item, StorableSize size)
    {
        return Add<InteractableStorable>(item.gameObject, "Size", size);
    }

    static void Wearable(Interactable item, params object[] fields)
    {
        Add<InteractableWearable>(item.gameObject, fields);
    }

    // The touch collider (named Door) that moves the door's transform and switches the shelf detector with the door.
    static Door Doorway(GameObject furniture, GameObject door, Vector3 closed, Vector3 open, Vector3 openScale, Vector2 size, GameObject detector)
    {
        // The touch collider starts at the closed position, and its Door fields repeat that
        // position as ColliderPositionClosed.
        GameObject touch = Make("Door", furniture.transform, closed);
        Add<BoxCollider2D>(touch, "size", size);
        return Add<Door>(touch, "DoorTransform", door.transform, "DetectorsActivatedWhenOpened", detector != null ? new[] { detector } : new GameObject[0],
            "ColliderPositionClosed", closed, "ColliderPositionOpen", open, "ColliderScaleClosed", Vector3.one, "ColliderScaleOpen", openScale);
    }

    /// <summary>
    /// Places are centred on x = 0, 0.3 apart: a count of 3 gives -0.3, 0 and 0.3, and a count of 2
    /// gives -0.15 and 0.15.
    /// </summary>
    static Transform[] Places(string name, GameObject parent, int count, float y)
    {
        Transform[] places = new Transform[count];
        for (int i = 0; i < count; i++)
        {
            places[i] = Make(name + (i + 1), parent, (i - (count - 1) / 2f) * 0.3f, y, 0f).transform;
        }
        return places;
    }

    /// <summary>
    /// A receiver is a box on layer 13 that is a trigger unless solid. Its component gets the
    /// remaining name/value pairs as fields.
    /// </summary>
    static T Receiver<T>(string name, GameObject parent, Vector3 centre, Vector3 size, bool solid, params object[] fields) where T : Component
    {
        GameObject go = Make(name, parent.transform, centre);
        go.layer = 13;
        Add<BoxCollider>(go, "size", size, "isTrigger", !solid);
        return Add<T>(go, fields);
    }

    static void Solid(string name, GameObject parent, Vector3 centre, Vector3 size)
    {
        Add<BoxCollider>(Make(name, parent.transform, centre), "size", size);
    }
}
