// The bathroom: the bathtub with its clothes, the bath toys, the sink's tap and the soap, the toilet.
// Bathtub pushes what it refuses toward the room's origin, mostly along z: the tub stands behind it (z > 0), and its solid
// body turns back what is held in front of it.
using UnityEngine;
using static SceneKit;

public static class BathroomScene
{
    public static void Build(Transform rooms)
    {
        GameObject room = rooms.Find("Bathroom").gameObject;
        Bathtub(room);
        Toys(room);
        Sink(room);
        Toilet(room);
    }

    static void Bathtub(GameObject room)
    {
        // The clothes are made (and so start) before the tub, whose Start puts them away until a bath.
        Interactable[] boy = { Clothes("BoyShirt", room, -0.4f, false), Clothes("BoyCap", room, 0f, true) };
        Interactable[] girl = { Clothes("GirlDress", room, 0.4f, false), Clothes("GirlBow", room, 0.8f, true) };

        GameObject root = Make("Bathtub", room, -2.2f, 0f, 0.4f);
        root.layer = 13;
        Add<BoxCollider>(root, "isTrigger", true, "center", new Vector3(0f, 1f, 0f), "size", new Vector3(2f, 2f, 1f));
        Add<BoxCollider2D>(root, "offset", new Vector2(0f, 0.45f), "size", new Vector2(2f, 0.9f));
        Art("BathtubView", root, 0f, 0.45f, 0f);
        Add<BoxCollider>(Make("BathtubBody", root), "center", new Vector3(0f, 0.45f, 0f), "size", new Vector3(2f, 0.9f, 1f));
        Add<Transform>(Art("BathtubWater", root, 0.05f, 0.262f, 0f), "localScale", new Vector3(0.3f, 1f, 0.3f));
        Make("WaterView", root); // holds only the floating toys: Bathtub reads an Interactable off each of its children
        Art("Tap", root, 0.85f, 1.1f, 0.4f);
        Add<ParticleSystem>(Art("WaterEffect", root, 0.85f, 0.8f, 0.35f));
        GameObject anchor = Make("ParentAnchorWhenCaptured", root, 0f, 0.25f, 0.1f);
        BoxCollider2D area = Add<BoxCollider2D>(Make("TouchDetector", anchor, 0f, 0.6f, -0.3f), "size", new Vector2(0.9f, 1.2f));
        Capture(root, area, anchor, "SitDown", false, true);
        Wire(Add<Bathtub>(root, "BoyClothes", boy, "GirlClothes", girl));
    }

    static Interactable Clothes(string name, GameObject room, float x, bool hat)
    {
        Interactable item = Kids.Make(name, room, new Vector3(x, 0f, -0.7f), InteractableType.NONE, new Vector3(0.35f, hat ? 0.2f : 0.4f, 0.2f));
        Add<InteractableWearable>(item.gameObject, "IsWearableOnHand", false, "IsWearableOnHead", hat, "IsWearableOnBody", !hat,
            "PositionOnWearingBody", new Vector3(0f, -0.2f, -0.05f), "PositionOnWearingHead", new Vector3(0f, -0.05f, 0f));
        return item;
    }

    // Two floating toys and the bubble toy. The bubble toy is not a BATH_TOY: InteractableDragAndDrop tells only the
    // first IWhileDragAndDropEvents of an interactable, so it cannot carry both BathToy and Toy_Bubbles.
    static void Toys(GameObject room)
    {
        string[] names = { "Duck", "Boat" };
        for (int i = 0; i < names.Length; i++)
        {
            Interactable toy = Kids.Make(names[i], room, new Vector3(-3.3f + 0.7f * i, 0f, -1.6f), InteractableType.BATH_TOY, new Vector3(0.35f, 0.3f, 0.3f));
            Add<BathToy>(toy.gameObject, "ToyPositionInBath", new Vector3(i == 0 ? -0.5f : 0.4f, 0.2f, -0.1f));
        }
        Interactable bubbles = Kids.Make("BubbleToy", room, new Vector3(-1.8f, 0f, -1.6f), InteractableType.NONE, new Vector3(0.25f, 0.4f, 0.25f));
        Add<ParticleSystem>(Make("BubblesEmitter", bubbles.View, 0f, 0.4f, 0f), "loop", true, "playOnAwake", false);
        Wire(bubbles.gameObject.AddComponent<Toy_Bubbles>());
    }

    static void Sink(GameObject room)
    {
        GameObject root = Make("Bathroom_Tap", room, 0.6f, 0f, 0.7f);
        Add<BoxCollider2D>(root, "offset", new Vector2(0f, 1.3f), "size", new Vector2(0.5f, 0.4f));
        Art("SinkView", root, 0f, 0.5f, 0f);
        Art("Tap", root, 0f, 1.3f, -0.1f);
        Art("Water", root, 0f, 1.05f, -0.15f);
        Wire(Add<Bathroom_Tap>(root, "RoomController", room.GetComponent<RoomController>()));

        GameObject soap = Make("Soap", room, 1.1f, 0.95f, 0.6f);
        Art("SoapView", soap, 0f, 0.06f, 0f);
        Art("Bubbles", soap, 0f, 0.3f, 0f);
        Add<BoxCollider2D>(Make("TapDetector", soap, 0f, 0.1f, -0.1f), "size", new Vector2(0.4f, 0.3f));
        Wire(soap.AddComponent<Soap>());
    }

    // The doors' tap area reaches the Toilet above it; the capture area is a child that Toilet switches with the doors.
    static void Toilet(GameObject room)
    {
        GameObject root = Make("Toilet", room, 2.9f, 0f, 0.4f);
        Art("ToiletView", root, 0f, 0.4f, 0.2f);
        foreach (float side in new[] { -1f, 1f })
        {
            GameObject door = Make(side < 0f ? "LeftDoor" : "RightDoor", root, 0.55f * side, 0f, -0.45f);
            Art("DoorView", door, -0.275f * side, 0.8f, 0f);
        }
        Add<BoxCollider2D>(Make("TouchDetector_TapOnDoor", root, 0f, 0.8f, -0.5f), "size", new Vector2(1.1f, 1.6f));
        GameObject anchor = Make("ParentAnchorWhenCaptured", root, 0f, 0.35f, 0.15f);
        BoxCollider2D area = Add<BoxCollider2D>(Make("CaptureCharacterTouch", anchor, 0f, 0.6f, -0.3f), "size", new Vector2(0.9f, 1.2f));
        GameObject seat = Make("CaptureCharacter", root);
        seat.layer = 13;
        Add<BoxCollider>(seat, "isTrigger", true, "center", new Vector3(0f, 1f, 0f), "size", new Vector3(1.1f, 2f, 0.9f));
        Capture(seat, area, anchor, "SitDown", true, false);
        Toilet toilet = root.AddComponent<Toilet>();
        Add<ToiletCaptureCharacter>(seat, "Toilet", toilet);
        Wire(toilet);
    }

    static void Capture(GameObject receiver, BoxCollider2D area, GameObject anchor, string pose, bool normalEyes, bool mouth)
    {
        CaptureCharacter capture = Add<CaptureCharacter>(receiver, "CharacterAnimationWhenCaptured", pose, "CharacterEyesNormalVisible", normalEyes,
            "CharacterMouthVisible", mouth, "TouchDetector", area, "ParentAnchorWhenCaptured", anchor.transform);
        Add<CaptureCharacterTouch>(area.gameObject, "CaptureCharacter", capture);
    }
}
