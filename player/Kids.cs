// The five children, and the builder of a full Interactable (also used for the draggable toys, food and clothes).
using UnityEngine;
using static SceneKit;

public static class Kids
{
    static readonly string[] Names = { "Neil", "Mia", "Gus", "Coco", "Matt" };
    static readonly bool[] Boys = { true, false, true, false, true };
    static readonly float[] Heights = { 1.3f, 1.25f, 1.2f, 1.15f, 1.35f };
    static readonly string[] States = { "Idle", "Walk", "Run", "Surprise", "SitDown" };
    static readonly float[] StateLengths = { 2f, 1f, 0.6f, 1.5f, 1f };
    const float Width = 0.7f;
    const float Depth = 0.5f;
    const float Spacing = 1.2f;

    // A full Interactable whose feet (the body box's bottom) are at localPosition: the root with Interactable and a
    // Rigidbody, View (art, an Animator if animated), TouchCollider (BoxCollider2D over the body, InteractableDragAndDrop),
    // SurfaceCollider (the solid body box) and BetweenInteractablesCollider (a trigger from 0.05 above the feet to the top,
    // a little wider than the body, so it meets only neighbours, never the floor). Null clips play SceneSound's OnDrag/OnDrop.
    public static Interactable Make(string name, GameObject parent, Vector3 localPosition, InteractableType type, Vector3 size,
        bool animated = false, bool backToStartingPosition = false, GameObject receiverToDeactivateOnDrag = null,
        AudioClip dragClip = null, AudioClip dropClip = null, bool overwriteInitialRotation = false)
    {
        GameObject root = SceneKit.Make(name, parent != null ? parent.transform : null, localPosition);
        Rigidbody body = root.AddComponent<Rigidbody>();
        GameObject view = SceneKit.Make("View", root);
        Add<SpriteRenderer>(view, "sprite", Sprite(name));
        if (animated)
        {
            view.AddComponent<Animator>();
        }
        BoxCollider2D touch = Add<BoxCollider2D>(SceneKit.Make("TouchCollider", root, 0f, size.y / 2f), "size", new Vector2(size.x, size.y));
        BoxCollider surface = Add<BoxCollider>(SceneKit.Make("SurfaceCollider", root), "center", new Vector3(0f, size.y / 2f, 0f), "size", size);
        float bottom = Mathf.Min(0.05f, size.y / 4f);
        GameObject between = SceneKit.Make("BetweenInteractablesCollider", root);
        BoxCollider betweenBox = Add<BoxCollider>(between, "isTrigger", true, "center", new Vector3(0f, (bottom + size.y) / 2f, 0f),
            "size", new Vector3(size.x + 0.1f, size.y - bottom, size.z + 0.1f));
        Interactable interactable = Add<Interactable>(root, "View", view, "Rigidbody", body, "TouchCollider", touch,
            "SurfaceCollider", surface, "BetweenInteractablesCollider", betweenBox,
            "BetweenInteractablesTrigger", between.AddComponent<BetweenInteractablesTrigger>(), "InteractableType", type);
        Add<InteractableDragAndDrop>(touch.gameObject, "Interactable", interactable,
            "DraggingMaterial", new PhysicMaterial("DraggingMaterial") { dynamicFriction = 0f },
            "BackToStartingPositionWhenReleased", backToStartingPosition, "OverwriteInitialRotation", overwriteInitialRotation,
            "ReceiverToDeactivateOnDrag", receiverToDeactivateOnDrag, "OnDragClip", dragClip, "OnDropClip", dropClip);
        return interactable;
    }

    // Neil, Mia, Gus, Coco and Matt side by side under charactersGroup, standing on y = 0, facing the camera (-z).
    public static Interactable[] Build(GameObject charactersGroup)
    {
        Interactable[] kids = new Interactable[Names.Length];
        for (int i = 0; i < Names.Length; i++)
        {
            kids[i] = Child(charactersGroup, i);
        }
        return kids;
    }

    static Interactable Child(GameObject group, int i)
    {
        string name = Names[i];
        float h = Heights[i];
        float neck = h * 0.6f;
        float hand = Width / 2f + 0.1f;
        Interactable kid = Make(name, group, new Vector3((i - 2) * Spacing, 0f, 0f), InteractableType.NONE, new Vector3(Width, h, Depth), true);
        GameObject root = kid.gameObject;
        GameObject view = kid.View;

        Animator animator = view.GetComponent<Animator>();
        for (int s = 0; s < States.Length; s++)
        {
            animator.SetStateLength(States[s], StateLengths[s]);
        }
        GameObject head = Art(name + "Head", view, 0f, (neck + h) / 2f, -0.05f);
        Art("EyesNormal", head, 0f, 0.05f, -0.2f);
        Art("EyesSmile", head, 0f, 0.05f, -0.2f).SetActive(false);
        Art("EyesSurprise", head, 0f, 0.05f, -0.2f).SetActive(false);
        Art("Mouth", head, 0f, -0.12f, -0.2f).SetActive(false);
        Art("TopHair", head, 0f, (h - neck) / 2f, 0f);
        Art(name + "Body", view, 0f, neck / 2f, 0f);
        SceneKit.Make("HeadPivot", view, 0f, h, 0f);
        SceneKit.Make("BodyPivot", view, 0f, neck * 0.6f, -Depth / 2f);
        foreach (string side in new[] { "Left", "Right" })
        {
            float x = side == "Left" ? hand : -hand;
            SceneKit.Make(side + "HandPivot", view, x, neck * 0.55f, -0.1f);
            SceneKit.Make(side + "HandNoRotationPivot", view, x, neck * 0.55f, -0.1f);
        }

        Character character = Add<Character>(root, "CharacterName", (CharacterName)i, "IsBoy", Boys[i], "CanCatchInteractables", true);
        // Each body part: a touch detector that takes off what is worn there, and a drop receiver on layer 13 (triggers,
        // so they never hold the body up). Left is the child's own left, +x as it faces the camera.
        Part(character, "Head", "Head", CharacterBodyPart.HEAD, new Vector3(0f, (neck + h) / 2f, 0f), new Vector3(Width * 0.9f, h - neck, Depth));
        Part(character, "Body", "Body", CharacterBodyPart.BODY, new Vector3(0f, (neck + 0.1f) / 2f, 0f), new Vector3(Width * 0.7f, neck - 0.1f, Depth));
        Part(character, "LeftHand", "LeftArm", CharacterBodyPart.LEFTARM, new Vector3(hand, neck * 0.55f, 0f), new Vector3(0.3f, neck * 0.7f, Depth));
        Part(character, "RightHand", "RightArm", CharacterBodyPart.RIGHTARM, new Vector3(-hand, neck * 0.55f, 0f), new Vector3(0.3f, neck * 0.7f, Depth));
        Wire(character);
        Wire(root.AddComponent<CharacterPose>());
        return kid;
    }

    // Both sit at the part's centre (a drag aimed at them aims at the part).
    static void Part(Character character, string detector, string receiver, CharacterBodyPart part, Vector3 centre, Vector3 size)
    {
        GameObject root = character.gameObject;
        GameObject touch = SceneKit.Make(detector + "TouchDetector", root.transform, centre);
        Add<BoxCollider2D>(touch, "size", new Vector2(size.x, size.y));
        Add<ReleaseWearable>(touch, "Character", character, "BodyPart", part);
        GameObject box = SceneKit.Make(receiver + "Receiver", root.transform, centre);
        box.layer = 13;
        Add<BoxCollider>(box, "isTrigger", true, "size", size);
        Add<CharacterReceiver>(box, "ReceiverCharacter", character, "ReceiverBodyPart", part);
    }
}
