// The kitchen's right half: the tap, the jug, glasses and bowls, the blender and fruit, the pan with its
// ingredient stack, the oven and the plate.
using UnityEngine;
using UnityEngine.EventSystems;
using static SceneKit;

public static class KitchenScene
{
    // A glass shows the jug's water, the tap's (alternative 1) or a juice (alternative n for a fruit of JuiceContent n, the
    // blender's content n before that); no fruit has 1, so the blender's water is never shown.
    static readonly string[] Drinks = { "Water", "OrangeJuice", "AppleJuice" };

    // Three rows. What a pourer crosses on its way to a far target is full by then or does not answer it; no target
    // stands straight one row below what is brought to it (the finger, 6% of the screen under what it carries, would
    // then barely move it).
    const float Front = -2f, Middle = -0.9f, Back = 0.3f;

    public static void Build(Transform rooms)
    {
        GameObject room = rooms.Find("Kitchen").gameObject;

        GameObject tapRoot = Make("KitchenTap", room, 3.4f, 0f, Back);
        Art("Sink", tapRoot, 0f, 0.9f, 0.3f);
        Art("Tap", tapRoot, 0f, 2f, 0.3f);
        Art("Water", tapRoot, 0f, 1.4f, 0f);
        KitchenTap tap = tapRoot.AddComponent<KitchenTap>();
        GameObject detector = Make("TouchDetector", tapRoot, 0f, 2f, 0.3f);
        Add<BoxCollider2D>(detector, "size", new Vector2(0.6f, 0.5f));
        EventTrigger.Entry click = new EventTrigger.Entry();
        click.callback.AddPersistentListener(data => tap.OnKitchenTap_Tap());
        detector.AddComponent<EventTrigger>().triggers.Add(click);
        KitchenTapReceiver under = Receiver<KitchenTapReceiver>("KitchenTapReceiver", tapRoot, new Vector3(0f, 0.4f, -0.1f), new Vector3(0.6f, 1.6f, 0.6f), "KitchenTap", tap);
        under.GetComponent<BoxCollider>().enabled = false;
        Set(tap, "KitchenReceiver", under.GetComponent<BoxCollider>(), "RoomController", room.GetComponent<RoomController>());
        Wire(tap);

        for (int i = 0; i < 3; i++)
        {
            Interactable glass = Item("Glass" + (i + 1), room, 0.9f + 0.5f * i, Front, InteractableType.GLASS, 0.25f, 0.4f);
            GameObject[] views = new GameObject[Drinks.Length];
            for (int d = 0; d < Drinks.Length; d++)
            {
                views[d] = Art(Drinks[d], glass.View, 0f, 0.2f, 0f);
            }
            Add<InteractableEatable>(glass.gameObject, "IsDrink", true, "FoodViews", new[] { views[0] }, "AlternativeViews", views);
            Add<InteractableStorable>(glass.gameObject, "Size", StorableSize.SMALL);
            Own<ServingReceiver>(glass, "Interactable", glass, "InteractableToServe", InteractableType.GLASSFILLER);
        }
        for (int i = 0; i < 2; i++)
        {
            Interactable bowl = Item("Bowl" + (i + 1), room, 2.5f + 0.5f * i, Front, InteractableType.BOWL, 0.4f, 0.25f);
            GameObject[] views = { Art("Food", bowl.View, 0f, 0.2f, 0f), Art("FoodHalf", bowl.View, 0f, 0.15f, 0f) };
            Add<InteractableEatable>(bowl.gameObject, "IsEmpty", i == 1, "FoodViews", views, "AlternativeViews", new GameObject[0]);
            Own<ServingReceiver>(bowl, "Interactable", bowl, "InteractableToServe", InteractableType.BOWL_REFILLER);
        }

        Interactable jug = Item("Jug", room, 3.6f, Front, InteractableType.GLASSFILLER, 0.35f, 0.5f);
        Art("JugContent", jug.View, 0f, 0.25f, 0f);
        Add<InteractableServing>(jug.gameObject);
        Wire(jug.gameObject.AddComponent<Jug>());
        jug.gameObject.AddComponent<InteractableWearable>();

        Interactable blender = Item("Blender", room, 0.3f, Front, InteractableType.GLASSFILLER, 0.4f, 0.8f);
        Transform[] contents = new Transform[Drinks.Length];
        for (int d = 0; d < Drinks.Length; d++)
        {
            contents[d] = Art("Blender" + Drinks[d], blender.View, 0f, 0.4f, 0f).transform;
        }
        InteractableServing blenderServing = Add<InteractableServing>(blender.gameObject, "HasContent", false);
        BlenderReceiver jar = Own<BlenderReceiver>(blender, "BlenderTopView", Art("BlenderTopView", blender.View, 0f, 0.8f, 0f).transform,
            "BlenderContent", contents, "Interactable", blender, "InteractableServing", blenderServing);
        Add<Blender>(blender.gameObject, "BlenderReceiver", jar);

        for (int i = 1; i < Drinks.Length; i++)
        {
            Interactable fruit = Item(Drinks[i].Replace("Juice", ""), room, 0.5f + 0.5f * i, Middle, InteractableType.FRUIT, 0.25f, 0.25f);
            Add<BackyardFruit>(fruit.gameObject, "JuiceContent", i + 1);
            fruit.gameObject.AddComponent<InteractableDisposable>();
        }

        Interactable pan = Item("CookingPan", room, 3.5f, Middle, InteractableType.BOWL_REFILLER, 0.6f, 0.3f);
        Art("PanContent", pan.View, 0f, 0.2f, 0f);
        Add<InteractableServing>(pan.gameObject, "HasContent", false);
        CookingPan cooking = pan.gameObject.AddComponent<CookingPan>();
        Wire(cooking);
        pan.gameObject.AddComponent<InteractableStorable>();
        Own<PanReceiver>(pan, "CookingPan", cooking);

        // The members are made before the stack, so their Interactable.Start reads gravity before the stack collects them.
        GameObject stack = Make("IngredientStack", room, 2.4f, 0f, Back);
        GameObject group = Make("ClusterGroup", stack);
        for (int i = 0; i < 3; i++)
        {
            Interactable ingredient = Item("Ingredient" + (i + 1), group, 0.2f * i - 0.2f, 0f, InteractableType.COOKING_INGREDIENT, 0.18f, 0.2f);
            ingredient.gameObject.AddComponent<InteractableDisposable>();
            Add<InteractableCluster>(ingredient.gameObject, "SetAsFirstSiblingWhenCollected", false);
        }
        ReceiverCluster cluster = Receiver<ReceiverCluster>("ReceiverCluster", stack, new Vector3(0f, 0f, 0f), new Vector3(0.7f, 0.8f, 0.5f),
            "ClusterGroup", group.transform, "MaxClusterMembers", 3, "FirstMemberLocalPosition", new Vector3(-0.2f, 0f, 0f), "SeparationBetweenMembersInX", 0.2f);
        foreach (InteractableCluster member in group.GetComponentsInChildren<InteractableCluster>())
        {
            member.ParentCluster = cluster;
        }
        Add<DragAndDropFromCluster>(Add<BoxCollider2D>(Make("DragAndDropFromCluster", stack, 0f, 0.1f), "size", new Vector2(0.7f, 0.25f)).gameObject, "Cluster", cluster);

        GameObject oven = Make("Oven", room, 1f, 0f, Back);
        Art("OvenView", oven, 0f, 0.4f, 0f);
        Art("OvenLight", oven, 0f, 0.7f, 0f);
        GameObject doorObject = Make("OvenDoor", oven, 0f, 0.4f, -0.3f);
        Add<BoxCollider2D>(doorObject, "size", new Vector2(0.7f, 0.6f));
        Art("DoorTransform", doorObject, 0f, 0f, 0f);
        Door door = Add<Door>(doorObject, "DoorOpenedAngle", new Vector3(-90f, 0f, 0f), "ColliderScaleOpen", Vector3.one, "ColliderScaleClosed", Vector3.one,
            "ColliderPositionOpen", doorObject.transform.localPosition, "ColliderPositionClosed", doorObject.transform.localPosition);
        Transform place = Make("OvenPlace", oven, 0f, 0.1f).transform;
        ReceiverStorable shelf = Receiver<ReceiverStorable>("ReceiverStorable", oven, new Vector3(0f, 0.25f, 0f), new Vector3(0.8f, 1.3f, 0.7f),
            "DestinationsSmall", new[] { place }, "DestinationsMedium", new[] { place }, "DestinationsBig", new Transform[0],
            "InteractablesStoredOnStart", new InteractableStorable[0], "OwnerDoor", door, "ReleasePositionInZ", -0.5f);
        Set(door, "DetectorsActivatedWhenOpened", new[] { shelf.gameObject });
        Wire(door);
        Wire(Add<Cooker>(oven, "ReceiverStorable", shelf, "OvenDoor", door));

        Interactable plate = Item("Plate", room, 2.2f, Middle, InteractableType.NONE, 0.6f, 0.08f);
        PlateReceiver onPlate = Receiver<PlateReceiver>("PlateReceiver", plate.gameObject, new Vector3(0f, 0.1f, 0f), new Vector3(0.7f, 1f, 0.7f), "Interactable", plate);
        Add<PlateTouch>(plate.gameObject, "FruitReceiver", onPlate.gameObject);
        plate.gameObject.AddComponent<InteractableWearable>();
    }

    static Interactable Item(string name, GameObject parent, float x, float z, InteractableType type, float width, float height)
    {
        return Kids.Make(name, parent, new Vector3(x, 0f, z), type, new Vector3(width, height, width));
    }

    // A drop receiver: a trigger box on layer 13.
    static T Receiver<T>(string name, GameObject parent, Vector3 centre, Vector3 size, params object[] fields) where T : Component
    {
        GameObject go = Make(name, parent.transform, centre);
        go.layer = 13;
        Add<BoxCollider>(go, "isTrigger", true, "size", size);
        return Add<T>(go, fields);
    }

    // A receiver on the item itself, a little larger and reaching below the floor (the drag's ray aims at the feet of what
    // is carried, so over a low target it passes under the target's middle), switched off while the item is dragged.
    static T Own<T>(Interactable item, params object[] fields) where T : Component
    {
        Vector3 size = ((BoxCollider)item.SurfaceCollider).size + new Vector3(0.1f, 0.6f, 0.1f);
        T receiver = Receiver<T>(typeof(T).Name, item.gameObject, new Vector3(0f, size.y / 2f - 0.4f, 0f), size, fields);
        Set(item.TouchCollider.GetComponent<InteractableDragAndDrop>(), "ReceiverToDeactivateOnDrag", receiver.gameObject);
        return receiver;
    }
}
