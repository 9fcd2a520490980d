// The playground (room 1): the rides, the balloon dispenser under its roof, the robot and its shelf, the wand, the windmill
// and the gachapon. Everything stands in the room's view, clear of the spots where the introduction leaves two children
// (room-local (2.73, 0.45) and (-1.12, -1.56) in x, z).
using Jacovone;
using UnityEngine;
using UnityEngine.EventSystems;
using static SceneKit;

public static class PlaygroundScene
{
    public static void Build(Transform rooms)
    {
        GameObject view = rooms.Find("Playground").Find("RoomView").gameObject;
        Swing(view);
        Rocker(view);
        Skate(view);
        Train(view);
        Balloons(view);
        Robot(view);
        Wand(view);
        Windmill(view);
        Gachapon(view);
    }

    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
    {
        return Add<BoxCollider>(go, "center", center, "size", size, "isTrigger", trigger);
    }

    // A ride: a layer-13 drop receiver box on root with CaptureCharacter and its events component T, the anchor the child
    // sits on, and the TouchDetector over the seated child (it moves with the anchor) that takes the child back or is tapped.
    // The rides stand side by side at the back, so that no drop receiver hides another from the camera.
    static void Ride<T>(GameObject root, GameObject anchor, Vector3 size, bool solid, string pose, bool smile, bool mouth,
        Transform rotationAnchor = null) where T : MonoBehaviour
    {
        root.layer = 13;
        Box(root, new Vector3(0f, size.y / 2f, 0f), size, !solid);
        GameObject detector = Make("TouchDetector", anchor, 0f, 0.9f, -0.3f);
        BoxCollider2D area = Add<BoxCollider2D>(detector, "size", new Vector2(0.9f, 1.4f));
        CaptureCharacter capture = Add<CaptureCharacter>(root, "CharacterAnimationWhenCaptured", pose, "CharacterEyesNormalVisible", !smile,
            "CharacterEyesSmileVisible", smile, "CharacterMouthVisible", mouth, "TouchDetector", area,
            "ParentAnchorWhenCaptured", anchor.transform, "RotationAnchor", rotationAnchor);
        Add<CaptureCharacterTouch>(detector, "CaptureCharacter", capture);
        Wire(root.AddComponent<T>());
    }

    static void Swing(GameObject view)
    {
        GameObject root = Make("Swing", view, -3.75f, 0f, 1.3f);
        Art("SwingFrame", root);
        GameObject seat = Make("SwingSeat", root, 0f, 2.2f, 0f);
        Art("SwingSeatView", seat, 0f, -1.7f, 0f);
        GameObject anchor = Make("ParentAnchorWhenCaptured", seat, 0f, -1.65f, 0f);
        Ride<Swing>(root, anchor, new Vector3(0.9f, 1.4f, 1f), false, "SitDown", false, false);
    }

    static void Rocker(GameObject view)
    {
        GameObject root = Make("Rocker", view, -0.3f, 0f, 1.3f);
        GameObject rocker = Make("RockerView", root);
        rocker.transform.localRotation = Quaternion.Euler(0f, 330f, 0f);
        Art("RockerGiraffe", rocker);
        Art("RockerZebra", rocker);
        GameObject anchor = Make("ParentAnchorWhenCaptured", rocker, 0f, 0.5f, 0f);
        Ride<Rocker>(root, anchor, new Vector3(1f, 1.2f, 1f), false, "SitDown", true, true, rocker.transform);
    }

    // The skate rolls on its wheels between two low walls; its body box is the drop receiver.
    static void Skate(GameObject view)
    {
        GameObject root = Make("Skate", view, -2f, 0f, 1.3f);
        Add<Rigidbody>(root);
        Art("SkateView", root);
        GameObject anchor = Make("ParentAnchorWhenCaptured", root, 0f, 0.31f, 0f);
        Ride<Skate>(root, anchor, new Vector3(0.9f, 0.3f, 0.6f), true, "Idle", false, true);
        root.GetComponent<BoxCollider>().material = new PhysicMaterial("SkateWheels") { dynamicFriction = 0.1f };
        foreach (float x in new[] { -1.15f, 1.15f })
        {
            Box(Make(x < 0f ? "SkateWallLeft" : "SkateWallRight", view, -2f + x, 0f, 1.3f), new Vector3(0f, 0.25f, 0f), new Vector3(0.2f, 0.5f, 0.8f), false);
        }
    }

    // The locomotive and its wagon run round the same loop (in the Train's space), the wagon a car length behind.
    static void Train(GameObject view)
    {
        GameObject root = Make("Train", view, 1.6f, 0f, 1.35f);
        Art("TrainTrackView", root);
        Vector3[] track =
        {
            new Vector3(0.6f, 0f, 0.3f), new Vector3(-0.6f, 0f, 0.3f), new Vector3(-0.9f, 0f, 0f),
            new Vector3(-0.6f, 0f, -0.3f), new Vector3(0.6f, 0f, -0.3f), new Vector3(0.9f, 0f, 0f)
        };
        GameObject engine = Make("TrainPathAnimator", root);
        Art("EngineView", engine);
        Add<PathMagicAnimator>(engine, "waypoints", track, "velocity", 1.5f, "distance", 1.4f);
        GameObject wagon = Make("WagonPathAnimator", root);
        Art("WagonView", wagon);
        Add<PathMagicAnimator>(wagon, "waypoints", track, "velocity", 1.5f, "distance", 0.4f);
        GameObject anchor = Make("ParentAnchorWhenCaptured", engine, 0f, 0.4f, 0f);
        Ride<Train>(root, anchor, new Vector3(2.6f, 0.8f, 1.2f), false, "SitDown", true, true);
    }

    // Seven balloons parked in the dispenser (the top one shown), its drag area, and the roof they pop against.
    static void Balloons(GameObject view)
    {
        GameObject root = Make("BalloonDispenser", view, -1.9f, 0f, -1f);
        Art("BalloonDispenserView", root);
        BalloonReceiver dispenser = root.AddComponent<BalloonReceiver>();
        GameObject group = Make("BalloonGroup", root, 0f, 0.6f, 0f);
        group.AddComponent<BalloonsDance>();
        for (int i = 1; i <= 7; i++)
        {
            Interactable balloon = Kids.Make("Balloon" + i, group, Vector3.zero, InteractableType.BALLOON, new Vector3(0.5f, 0.7f, 0.5f));
            Add<BalloonInteractable>(balloon.gameObject, "BalloonDispenser", dispenser);
        }
        GameObject area = Make("BalloonDispenserDragAndDrop", root, 0f, 0.95f, -0.3f);
        Add<BoxCollider2D>(area, "size", new Vector2(0.7f, 0.9f));
        Add<BalloonDispenserDragAndDrop>(area, "BalloonDispenser", dispenser);
        Wire(dispenser);

        GameObject roof = Make("Roof", view, -1.9f, 2.9f, 0.3f);
        roof.tag = "Roof";
        Art("RoofView", roof);
        Box(roof, Vector3.zero, new Vector3(2f, 0.2f, 3.4f), false);
    }

    // The robot starts stored on its shelf; the Animator's clip events reach RobotAnimator when AnimateRobot turns on and off.
    // Its view faces the camera, so it walks off away from it (against RobotView.forward).
    static void Robot(GameObject view)
    {
        GameObject shelf = Make("RobotShelf", view, 3.85f, 0f, 1.3f);
        shelf.layer = 13;
        Art("RobotShelfView", shelf);
        Box(shelf, new Vector3(0f, 0.5f, 0f), new Vector3(0.7f, 1f, 0.6f), true);
        GameObject place = Make("RobotPlace", shelf, 0f, 1f, 0f);

        Interactable robot = Kids.Make("Robot", shelf, place.transform.localPosition, InteractableType.NONE, new Vector3(0.6f, 0.8f, 0.5f), true);
        InteractableStorable storable = Add<InteractableStorable>(robot.gameObject, "Size", StorableSize.MEDIUM);
        GameObject pivot = Make("PivotView", robot.View);
        GameObject body = Art("RobotView", pivot);
        body.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
        Animator animator = robot.View.GetComponent<Animator>();
        animator.SendOnBool("AnimateRobot", "OnWalkAnimationStarted", "OnWalkAnimationEnded");
        Robot script = Add<Robot>(robot.gameObject, "Animator", animator);
        Wire(script);
        Add<RobotAnimator>(robot.View, "Robot", script);

        Add<ReceiverStorable>(shelf, "DestinationsSmall", new Transform[0], "DestinationsMedium", new[] { place.transform },
            "DestinationsBig", new Transform[0], "InteractablesStoredOnStart", new[] { storable }, "ReleasePositionInZ", -0.5f);
    }

    static void Wand(GameObject view)
    {
        Interactable wand = Kids.Make("Wand", view, new Vector3(-0.2f, 0f, -2.8f), InteractableType.NONE, new Vector3(0.15f, 0.7f, 0.15f));
        Make<ParticleSystem>("Sparkles", wand.View, 0f, 0.7f, 0f);
        Wire(wand.gameObject.AddComponent<Wand>());
    }

    static void Windmill(GameObject view)
    {
        GameObject root = Make("Windmill", view, 2.3f, 0f, -1.3f);
        Art("WindmillView", root);
        Art("WindmillBlades", Make("WindmillAxes", root, 0f, 2.2f, -0.1f));
        Add<BoxCollider2D>(root, "offset", new Vector2(0f, 2.2f), "size", new Vector2(1.6f, 1.6f));
        Wire(root.AddComponent<Windmill>());
    }

    // The Gachapon starts before its balls, so it puts them away before they have started.
    static void Gachapon(GameObject view)
    {
        GameObject root = Make("Gachapon", view, 0.6f, 0f, -2.4f);
        Art("GachaponBody", Make("GachaponView", root));
        GameObject detector = Make("TouchDetector", root, 0f, 0.8f, -0.3f);
        Add<BoxCollider2D>(detector, "size", new Vector2(0.8f, 1.4f));
        GameObject balls = Make("GachaponBallsGroup", root);
        Gachapon gachapon = root.AddComponent<Gachapon>();
        for (int i = 1; i <= 4; i++)
        {
            Kids.Make("GachaponBall" + i, balls, new Vector3(0.35f, 0.05f, -0.45f), InteractableType.NONE, new Vector3(0.3f, 0.3f, 0.3f));
        }
        Wire(gachapon);
        EventTrigger.Entry tap = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
        tap.callback.AddPersistentListener(gachapon.OnTap);
        detector.AddComponent<EventTrigger>().triggers.Add(tap);
    }
}
