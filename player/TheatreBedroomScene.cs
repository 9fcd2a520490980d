// The theatre (stage, cloud, radio, five instruments) and the bedroom's right half and back wall (bed with its
// pillows and plush toys, curtains, mobile, alarm clock, wall decoration, penguin with its sleep hat).
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using static SceneKit;

/// <summary>
/// Build finds the Theatre and Bedroom children of the given transform and fills each with objects
/// made through SceneKit's helpers and Kids.Make, adding the game's components and passing member
/// names followed by values. Touch areas are child objects with a BoxCollider2D made by Detector,
/// and the bed's spread and decoration areas reach Bed's methods through EventTrigger entries added
/// by On. Some parts depend on others: Bed takes the starting pillow, the pillows' parent is placed
/// from PillowSpot and PillowJump, and Curtains needs Camera.main to have a child named Glow.
/// </summary>
public static class TheatreBedroomScene
{
    /// <summary>
    /// Each name's index is cast to MusicInstruments, so this order must follow that enum, and
    /// InstrumentSizes is read at the same index.
    /// </summary>
    static readonly string[] Instruments = { "Drum", "Guitar", "Keyboard", "Tambourine", "Trumpet" };
    /// <summary>
    /// Each entry is a width and height; Item reuses the width as depth, so the Drum's (0.5, 0.4)
    /// becomes (0.5, 0.4, 0.5).
    /// </summary>
    static readonly Vector2[] InstrumentSizes = { new Vector2(0.5f, 0.4f), new Vector2(0.3f, 0.4f), new Vector2(0.6f, 0.2f), new Vector2(0.35f, 0.1f), new Vector2(0.4f, 0.15f) };
    static readonly string[] Plushes = { "BunnyPlush", "DuckPlush", "ElephantPlush" };
    // Pillow.ReleasePillowOfBed jumps the pillow to this point of its parent; the pillows' parent sits so that it is PillowSpot.
    static readonly Vector3 PillowJump = new Vector3(-2.8f, 2.62f, 3.25f);
    static readonly Vector3 PillowSpot = new Vector3(3.6f, 0f, -2.6f);

    public static void Build(Transform rooms)
    {
        // Transform.Find returns null for a missing child, and the .gameObject access then fails,
        // so both rooms must exist.
        Theatre(rooms.Find("Theatre").gameObject);
        Bedroom(rooms.Find("Bedroom").gameObject);
    }

    static void Theatre(GameObject room)
    {
        // The curtains start in Theatre's open pose (it starts open), pivoting at the stage's sides.
        GameObject stage = Make("Theatre", room, 0f, 0f, 0.8f);
        Art("Stage", stage, 0f, 2.5f, 0.2f);
        // side is -1 then 1, mirroring each pair. On the left, the spot base sits at x -3.2 with
        // its light turned +30 degrees about z, and the curtain sits at x -2.6 with its view
        // offset +0.6 and a +20 degree yaw. The right side negates each of these.
        for (int side = -1; side <= 1; side += 2)
        {
            string s = side < 0 ? "Left" : "Right";
            GameObject spotBase = Make("SpotLight" + s + "Base", stage, side * 3.2f, 4.6f);
            Art("SpotLight" + s, spotBase, 0f, -0.2f, 0f).transform.localRotation = Quaternion.Euler(0f, 0f, -side * 30f);
            GameObject curtain = Make(s + "Curtain", stage, side * 2.6f);
            Art(s + "CurtainView", curtain, -side * 0.6f, 2.2f, 0f);
            curtain.transform.localRotation = Quaternion.Euler(0f, -side * 20f, 0f);
            curtain.transform.localScale = new Vector3(0.85f, 1f, 0.1f);
        }
        Art("StageCeiling", stage, 0f, 5.2f, 0f);
        Detector("TouchDetector", stage, 0f, 4.3f, -0.1f, 5.5f, 1.2f);
        Wire(Add<Theatre>(stage, "AmplitudeSpotlightZ", 10f, "SpeedSpotlightZ", 1.5f, "AmplitudeSpotlightBaseY", 15f, "SpeedSpotlightBaseY", 0.8f));

        GameObject cloud = Make("TheatreCloud", room, -1.8f, 3.4f, 0.4f);
        Art("CloudView", cloud, 0f, 0f, 0f);
        Detector("TouchDetector", cloud, 0f, 0f, -0.1f, 1.2f, 0.7f);
        Add<TheatreCloud>(cloud, "OnTapSound", Clip("TheatreCloudTap"));

        GameObject radio = Make("Radio", room, 3.2f, 0f, -0.6f);
        GameObject radioView = Art("RadioView", radio, 0f, 0.4f, 0f);
        radioView.AddComponent<Radio_Dance>();
        Art("RadioEye", radioView, 0.15f, 0.1f, -0.1f);
        Detector("TouchDetector", radio, 0f, 0.4f, -0.2f, 0.8f, 0.8f);
        // The three eye angles about z are 0, -60 and +60 degrees.
        Wire(Add<Radio>(radio, "EyesRotation", new[] { Vector3.zero, new Vector3(0f, 0f, -60f), new Vector3(0f, 0f, 60f) }));

        for (int i = 0; i < Instruments.Length; i++)
        {
            // Instruments stand 0.75 apart from x -3.2: -3.2, -2.45, -1.7, -0.95 and -0.2, all at
            // z -2.2.
            Interactable item = Item(Instruments[i], room, -3.2f + 0.75f * i, 0f, -2.2f, InteractableType.NONE, InstrumentSizes[i]);
            item.gameObject.AddComponent<InteractableWearable>();
            Add<InteractableMusicInstrument>(item.gameObject, "Instrument", (MusicInstruments)i);
        }
    }

    static void Bedroom(GameObject room)
    {
        // The Bed's own trigger takes drops (layer 13); the child lies on the bed view, head to the pillow, and rocks with it.
        GameObject bedObject = Make("Bed", room, 1.5f, 0f, 0f);
        bedObject.layer = 13;
        Add<BoxCollider>(bedObject, "isTrigger", true, "center", new Vector3(0f, 0.8f, -0.1f), "size", new Vector3(1.4f, 1.6f, 2f));
        // The Mattress box is a solid collider, not a trigger, spanning y 0 to 0.55 of its own
        // space, inside the Bed's trigger volume.
        Add<BoxCollider>(Make("Mattress", bedObject), "center", new Vector3(0f, 0.275f, -0.1f), "size", new Vector3(1.3f, 0.55f, 2f));
        GameObject bedView = Art("BedView", bedObject, 0f, 0f, 0f);
        Art("Footboard", bedView, 0f, 0.4f, -1.1f);
        // Each bedspread's pivot is at the bed's foot, so its depth scale draws it up towards the pillow.
        GameObject spreads = Make("BedSpreadGroup", bedView, 0f, 0.6f, -1.05f);
        for (int i = 1; i <= 3; i++)
        {
            Add<SpriteRenderer>(Make("View", Make("BedSpread" + i, spreads), 0f, 0f, 0.9f), "sprite", Sprite("BedSpread" + i));
        }
        GameObject decorations = Make("BedDecorationsGroup", bedView, 0f, 1.3f, 0.95f);
        for (int i = 1; i <= 3; i++)
        {
            Art("BedDecoration" + i, decorations, 0f, 0f, 0f);
        }
        Art("SleepingZZZ", bedObject, 0.4f, 1.7f, 0.3f);
        // The release area's collider goes to CaptureCharacter, and CaptureCharacterTouch on the
        // same object points back to that capture.
        BoxCollider2D release = Detector("TouchDetector", bedView, 0f, 0.9f, 0.3f, 1.2f, 0.8f).GetComponent<BoxCollider2D>();
        CaptureCharacter capture = Add<CaptureCharacter>(bedObject, "CharacterAnimationWhenCaptured", "Idle", "CharacterEyesNormalVisible", true,
            "CharacterMouthVisible", false, "TouchDetector", release, "ParentAnchorWhenCaptured", bedView.transform,
            "CharacterPositionWhenCaptured", new Vector3(0f, 0.55f, -0.75f), "CharacterLocalRotationWhenCaptured", new Vector3(70f, 0f, 0f));
        Add<CaptureCharacterTouch>(release.gameObject, "CaptureCharacter", capture);

        // pillowsAt = (3.6, 0, -2.6) - (-2.8, 2.62, 3.25) = (6.4, -2.62, -5.85). Subtracting it
        // from each room point below puts the pillow at that point, as long as Pillows has no
        // rotation or scale.
        Vector3 pillowsAt = PillowSpot - PillowJump;
        GameObject pillows = Make("Pillows", room.transform, pillowsAt);
        // The starting pillow's point is (1.5, 0.6, 0.6) with BedSpreadNum 0. Pillow1 and Pillow2
        // land at x 0.3 and 1.0, z -2.4, with BedSpreadNum 1 and 2.
        Interactable starting = BedPillow("StartingPillow", pillows, new Vector3(1.5f, 0.6f, 0.6f) - pillowsAt, 0);
        for (int i = 1; i <= 2; i++)
        {
            BedPillow("Pillow" + i, pillows, new Vector3(-0.4f + 0.7f * i, 0f, -2.4f) - pillowsAt, i);
        }
        // Bed is added after the pillows because it takes the starting pillow's Pillow component.
        Bed bed = Add<Bed>(bedObject, "StartingPillow", starting.GetComponent<Pillow>(), "BedView", bedView.transform,
            "BedSpreadGroup", spreads.transform, "BedDecorationsGroup", decorations.transform);
        Wire(bed);
        GameObject spreadArea = Detector("BedSpreadTouchDetector", bedView, 0f, 0.7f, -0.6f, 1.2f, 0.5f);
        // Begin, drag and end go straight to Bed. The two taps use lambdas that drop the event
        // data, and all four entries share one EventTrigger.
        On(spreadArea, EventTriggerType.BeginDrag, bed.OnBedSpreadTouchBegin);
        On(spreadArea, EventTriggerType.Drag, bed.OnBedSpreadTouch);
        On(spreadArea, EventTriggerType.EndDrag, bed.OnBedSpreadTouchEnd);
        On(spreadArea, EventTriggerType.PointerClick, data => bed.OnBedSpreadTap());
        On(Detector("BedDecorationTouchDetector", bedView, 0f, 1.3f, 0.9f, 1.2f, 0.6f), EventTriggerType.PointerClick, data => bed.OnBedDecorationTap());

        for (int i = 0; i < Plushes.Length; i++)
        {
            // Plushes land at x 1.6, 2.1 and 2.6, z -2.4, each made wearable and given a BedPlush.
            Hand(Item(Plushes[i], room, 1.6f + 0.5f * i, 0f, -2.4f, InteractableType.PLUSH, new Vector2(0.3f, 0.35f))).gameObject.AddComponent<BedPlush>();
        }
        // Bed puts every PLUSH in through its BedPlush: the bedroom's other plush toys (DragScene's Teddy) get one as well.
        foreach (Interactable toy in room.GetComponentsInChildren<Interactable>(true))
        {
            if (toy.InteractableType == InteractableType.PLUSH && toy.GetComponent<BedPlush>() == null)
            {
                toy.gameObject.AddComponent<BedPlush>();
            }
        }
        Hand(Item("Book", room, 3.05f, 0f, -2.4f, InteractableType.NONE, new Vector2(0.3f, 0.1f)));

        GameObject window = Make("Curtains", room, 2.2f, 2.3f, 0.8f);
        Art("Window", window, 0f, 0f, 0.1f);
        for (int side = -1; side <= 1; side += 2)
        {
            string s = side < 0 ? "Left" : "Right";
            // The curtain views sit at x -1.3 and 1.3, each with its art shifted 0.65 back towards
            // the middle.
            Art(s + "CurtainArt", Make(s + "CurtainView", window, side * 1.3f), -side * 0.65f, 0f, -0.02f);
        }
        Add<Light>(Make("LightBehindCurtains", window, 0f, 0f, 0.2f), "intensity", 0.24f);
        Add<ParticleSystem>(Make("Sunbeam", window, 0f, -1f, -1f), "loop", true, "startColor", new Color(1f, 0.95f, 0.7f, 0.098f));
        // Fails unless a camera tagged MainCamera exists with a child named Glow.
        Curtains curtains = Add<Curtains>(window, "Glow", Camera.main.transform.Find("Glow").gameObject);
        Wire(curtains);
        for (int side = -1; side <= 1; side += 2)
        {
            string s = side < 0 ? "Left" : "Right";
            // Each detector gets exactly one of isLeftSide and isRightSide set to true.
            Add<CurtainsTouchDetector>(Detector(s + "CurtainTouchDetector", window, side * 0.8f, 0f, -0.1f, 1f, 1.8f),
                "curtains", curtains, "isLeftSide", side < 0, "isRightSide", side > 0);
        }

        GameObject mobile = Make("Mobile", room, 1.5f, 4.4f, -0.1f);
        Art("MobileView", mobile, 0f, -0.3f, 0f);
        Add<Light>(Make("LightProjector", mobile, 0f, -0.5f, 0f), "enabled", false);
        Detector("TouchDetector", mobile, 0f, -0.3f, -0.1f, 0.9f, 0.7f);
        Wire(mobile.AddComponent<Mobile>());

        GameObject stand = Art("Nightstand", room, 3.2f, 0f, 0.5f);
        Add<BoxCollider>(stand, "center", new Vector3(0f, 0.3f, 0f), "size", new Vector3(0.6f, 0.6f, 0.6f));
        GameObject clock = Art("AlarmClock", stand, 0f, 0.6f, 0f);
        clock.AddComponent<Animator>().SetStateLength("AlarmClock", 2f);
        Detector("TouchDetector", clock, 0f, 0.15f, -0.2f, 0.4f, 0.4f);
        Wire(clock.AddComponent<AlarmClock>());

        GameObject wall = Make("WallDecoration", room, 0.4f, 3.4f, 1f);
        Transform[] pictures = new Transform[3];
        for (int i = 0; i < pictures.Length; i++)
        {
            pictures[i] = Art("Decoration" + (i + 1), wall, 0f, 0f, 0f).transform;
        }
        Detector("TouchDetector", wall, 0f, 0f, -0.1f, 0.8f, 0.8f);
        // The three pictures are passed in their Decoration1 to Decoration3 order.
        Wire(Add<WallDecoration>(wall, "Decorations", pictures));

        // The sleep hat stands on the penguin's head, where it is put back when let go of while worn.
        GameObject penguin = Make("PenguinHatReceiver", room, 3.4f, 0f, -1f);
        penguin.layer = 13;
        Add<BoxCollider>(penguin, "isTrigger", true, "center", new Vector3(0f, 0.6f, 0f), "size", new Vector3(0.8f, 1.2f, 0.6f));
        GameObject penguinView = Art("PenguinView", penguin, 0f, 0.45f, 0f);
        Interactable hat = Item("SleepHat", room, 3.4f, 0.85f, -1f, InteractableType.HAT_SLEEP, new Vector2(0.35f, 0.25f));
        Add<InteractableWearable>(hat.gameObject, "IsWearableOnHand", false, "IsWearableOnHead", true);
        PenguinHatReleaser releaser = Detector("PenguinHatReleaser", penguin, 0f, 0.95f, -0.2f, 0.5f, 0.4f).AddComponent<PenguinHatReleaser>();
        // The releaser and the receiver refer to each other, so the releaser is made first and
        // given the receiver once Add has created it.
        releaser.PenguinHatReceiver = Add<PenguinHatReceiver>(penguin, "PenguinView", penguinView.transform, "HatWearedOnStart", hat, "PenguinHatReleaser", releaser);
    }

    static Interactable Item(string name, GameObject parent, float x, float y, float z, InteractableType type, Vector2 size)
    {
        // Depth reuses size.x, so every item's footprint is square.
        return Kids.Make(name, parent, new Vector3(x, y, z), type, new Vector3(size.x, size.y, size.x));
    }

    static Interactable Hand(Interactable item)
    {
        // This adds InteractableWearable without setting members, while the sleep hat's wearable
        // sets its hand and head flags.
        item.gameObject.AddComponent<InteractableWearable>();
        return item;
    }

    static Interactable BedPillow(string name, GameObject parent, Vector3 at, int bedSpread)
    {
        // Every pillow has the same 0.6 by 0.25 by 0.4 size; only its name, position and
        // BedSpreadNum differ.
        Interactable pillow = Kids.Make(name, parent, at, InteractableType.BEDPILLOW, new Vector3(0.6f, 0.25f, 0.4f));
        Add<Pillow>(pillow.gameObject, "BedSpreadNum", bedSpread);
        return pillow;
    }

    static GameObject Detector(string name, GameObject parent, float x, float y, float z, float width, float height)
    {
        // Width and height become the BoxCollider2D size, and the new detector object is returned,
        // not its collider.
        return Add<BoxCollider2D>(Make(name, parent, x, y, z), "size", new Vector2(width, height)).gameObject;
    }

    // A touch detector's EventTrigger entry, wired as the inspector would (persistent).
    static void On(GameObject detector, EventTriggerType type, UnityAction<BaseEventData> action)
    {
        // An existing EventTrigger is reused, so several calls on one detector add entries to the
        // same component.
        EventTrigger trigger = detector.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            trigger = detector.AddComponent<EventTrigger>();
        }
        // Each call appends a new Entry, so registering the same event type twice gives two
        // entries.
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = type;
        entry.callback.AddPersistentListener(action);
        trigger.triggers.Add(entry);
    }
}
