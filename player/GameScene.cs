// The daycare game scene: camera rig, rooms, children and dock, the introduction, the title and the game's own UI.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using static SceneKit;

/// <summary>
/// Builds the game scene inside UIScene's common parts: a camera rig, eight rooms placed side by
/// side, each room's contents from the other scene builders, the children and their dock, cars,
/// effects, sounds, the title UI, room arrows and the full-version offer. Each controller is
/// created first and receives its references through Set once everything it points to exists, and
/// only then is it passed to Wire.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// A room's index is its place in this list. Index 3 (Theatre) gets the curtain glows and index
    /// 7 (FullVersion) the offer; RoomLights is read by the same index, so both arrays need the
    /// same length.
    /// </summary>
    public static readonly string[] RoomNames = { "Frontyard", "Playground", "Kitchen", "Theatre", "Bedroom", "Bathroom", "Backyard", "FullVersion" };
    static readonly float[] RoomLights = { 1f, 0.8f, 0.85f, 0.6f, 0.9f, 0.9f, 1f, 1f };
    /// <summary>
    /// Room n sits at x = 9.5 n, and each floor and back wall is 9.5 wide, so neighbouring rooms
    /// meet edge to edge. FakePlayGroundView also sits at 9.5, room 1's x.
    /// </summary>
    public const float RoomDistance = 9.5f;

    public static void Build()
    {
        UIScene.Build(BuildWorld);
    }

    static void BuildWorld()
    {
        // Introduction pulls the rig back to (0, 5, -9.7) and GameDelegate puts the camera 4.4 above the rig,
        // so the rig hangs 4.4 below the world's origin: the camera ends 5 above the floor. Rooms slide the camera along x.
        GameObject rig = Make("CameraRig", Make("CameraRoot", null, 0f, -4.4f, 0f), 0f, 5f, -4f);
        Camera camera = UIScene.MainCamera(rig, new Vector3(0f, 4.4f, 0f));
        GameObject cam = camera.gameObject;
        // A positive x rotation of 25 degrees tilts the camera down toward the floor.
        cam.transform.localRotation = Quaternion.Euler(25f, 0f, 0f);
        // The raycaster lets UI events hit 2D colliders; GameDelegate receives it as
        // touchRaycaster.
        Physics2DRaycaster touch = cam.AddComponent<Physics2DRaycaster>();
        MeshRenderer glow = Add<MeshRenderer>(Make("Glow", cam, 0f, 0f, 1f));
        glow.sharedMaterial = new Material("Glow");
        // The glow quad sits 1 in front of the camera, and its tint's alpha of 0 leaves it
        // invisible until SceneController, which holds it as Glow, changes it.
        glow.sharedMaterial.SetColor("_TintColor", new Color(1f, 0.85f, 0.5f, 0f));

        GameObject rooms = Make("Rooms", null);
        SceneController scene = rooms.AddComponent<SceneController>();
        RoomController[] roomList = new RoomController[RoomNames.Length];
        // The rooms are made before the builders below, which look them up by name under Rooms.
        for (int n = 0; n < RoomNames.Length; n++)
        {
            roomList[n] = BuildRoom(rooms, n);
        }
        BuildDecorations(roomList[0].RoomView.gameObject);
        DragScene.Build(rooms.transform);
        KitchenScene.Build(rooms.transform);
        YardsScene.Build(rooms.transform);
        PlaygroundScene.Build(rooms.transform);
        TheatreBedroomScene.Build(rooms.transform);
        BathroomScene.Build(rooms.transform);

        GameObject delegateObject = Make("GameDelegate", null);
        GameDelegate game = delegateObject.AddComponent<GameDelegate>();
        Introduction intro = delegateObject.AddComponent<Introduction>();
        GameObject bus = Make("Bus", delegateObject, -15f, 0f, 11.4f);
        Make("BusDoor", bus, 0.75f, 0f, -1.47f);
        Make("DaycareDoor", delegateObject, 0f, 0f, 9f);
        GameObject group = Make("CharactersGroup", delegateObject);
        // Dock.Build reads characters 0 to 4 as Neil, Mia, Gus, Coco and Matt, so Kids.Build must
        // return at least five children in that order.
        Interactable[] kids = Kids.Build(group);
        Character[] characters = new Character[kids.Length];
        for (int i = 0; i < kids.Length; i++)
        {
            characters[i] = kids[i].GetComponent<Character>();
        }
        Add<MeshRenderer>(Make("FakePlayGroundView", delegateObject, RoomDistance));
        CharacterSelectionDock dock = Dock.Build(cam, characters);

        GameObject environment = Make("Environment", null);
        EnvironmentController cars = environment.AddComponent<EnvironmentController>();
        List<Transform> carList = new List<Transform>();
        // Car1 to Car4 start inactive at the same spot, x -19.5 and z 11.4, further left along the
        // bus's line. EnvironmentController receives them in that order.
        for (int i = 1; i <= 4; i++)
        {
            GameObject car = Make("Car" + i, environment, -19.5f, 0f, 11.4f);
            Add<MeshRenderer>(car);
            car.SetActive(false);
            carList.Add(car.transform);
        }
        cars.cars = carList.ToArray();

        GameObject effects = Make("EffectsController", null);
        foreach (string name in new[] { "TapParticles", "SmokeParticles", "SuccessParticles" })
        {
            // The three particle systems do not play on awake.
            Add<ParticleSystem>(Make(name, effects), "playOnAwake", false);
        }
        Wire(effects.AddComponent<EffectsController>());

        SceneSound sound = Make<SceneSound>("SceneSound", null);
        // GetFields returns SceneSound's public fields. An AudioClip field gets the clip named
        // like the field; an AudioClip[] field named N gets clips N1, N2 and N3. Fields of other
        // types stay as they are.
        foreach (FieldInfo f in typeof(SceneSound).GetFields())
        {
            if (f.FieldType == typeof(AudioClip))
            {
                f.SetValue(sound, Clip(f.Name));
            }
            else if (f.FieldType == typeof(AudioClip[]))
            {
                f.SetValue(sound, new[] { Clip(f.Name + "1"), Clip(f.Name + "2"), Clip(f.Name + "3") });
            }
        }

        GameTitleController title = BuildGameUI(game);
        BuildArrows(cam, scene);
        // Index 7 is FullVersion, so the offer and its lock are both built in that room.
        BuildFullVersionOffer(roomList[7].RoomView.gameObject);
        Add<DestroyInFullVersion>(Make("FullVersionLock", roomList[7].gameObject, 0f, 0f, 0.5f));

        MeshRenderer[] curtainsGlow = new MeshRenderer[3];
        for (int i = 0; i < 3; i++)
        {
            // The three glows sit on the theatre's view at x -2.5, 0 and 2.5, 3 up. Each has its
            // own new material.
            curtainsGlow[i] = Add<MeshRenderer>(Make("CurtainsGlow" + (i + 1), roomList[3].RoomView.gameObject, (i - 1) * 2.5f, 3f, 1f), "sharedMaterial", new Material("CurtainsGlow"));
        }
        Set(scene, "RoomList", roomList, "CharacterSelection", dock, "Glow", glow, "CurtainsGlow", curtainsGlow,
            "Musics", new[] { Clip("Music1", 20f), Clip("Music2", 20f), Clip("Music3", 20f) },
            "TheatreInstruments", new[] { Clip("Drum", 8f), Clip("Guitar", 8f), Clip("Keyboard", 8f), Clip("Tambourine", 8f), Clip("Trumpet", 8f) });
        // Introduction is given the rig's transform as its Camera, so it moves the rig, and the
        // camera follows as its child.
        Set(intro, "CharacterSelectionDock", dock, "Camera", rig.transform);
        Wire(intro);
        // mainCamera is the camera's BlurOptimized component, not the Camera itself.
        Set(game, "CharacterSelectionDock", dock, "EnvironmentController", cars, "GameTitle", title,
            "touchRaycaster", touch, "mainCamera", cam.GetComponent<BlurOptimized>());
        Wire(game);
    }

    // Room n at x = 9.5 n: its view, a floor whose top is y = 0 and walls that keep things in.
    static RoomController BuildRoom(GameObject rooms, int n)
    {
        // For example, room 3 (Theatre) stands at x = 28.5.
        GameObject room = Make(RoomNames[n], rooms, RoomDistance * n);
        GameObject view = Make("RoomView", room);
        Add<MeshRenderer>(view);
        // The floor's top is at -0.5 + 0.5 = 0 and it spans z -6 to 2. The back wall starts at z
        // 2, where the floor ends.
        Solid("Floor", room, new Vector3(0f, -0.5f, -2f), new Vector3(RoomDistance, 1f, 8f));
        // The side walls' inner faces are at x = ±4.25, inside the floor's ±4.75.
        Solid("LeftWall", room, new Vector3(-4.5f, 3f, -1.25f), new Vector3(0.5f, 6f, 6.5f));
        Solid("RightWall", room, new Vector3(4.5f, 3f, -1.25f), new Vector3(0.5f, 6f, 6.5f));
        Solid("BackWall", room, new Vector3(0f, 3f, 2.25f), new Vector3(RoomDistance, 6f, 0.5f));
        RoomController controller = Add<RoomController>(room, "RoomView", view.transform, "RoomNumber", n, "RoomLightIntensity", RoomLights[n]);
        // Every room but FullVersion (index 7) gets a looping ambience, named for example
        // "KitchenAmbience".
        if (n < 7)
        {
            AudioSource ambience = Add<AudioSource>(Make("Ambience", room), "clip", Clip(RoomNames[n] + "Ambience", 10f), "loop", true);
            controller.RoomAudioSources.Add(ambience);
        }
        return controller;
    }

    static void Solid(string name, GameObject room, Vector3 center, Vector3 size)
    {
        Add<BoxCollider>(Make(name, room), "center", center, "size", size);
    }

    // Things in the front yard that move by themselves.
    static void BuildDecorations(GameObject view)
    {
        for (int i = 0; i < 2; i++)
        {
            // The two clouds sit at (-2.5, 5) and (2, 5.6) on the front yard's view.
            GameObject cloud = Make("Cloud" + (i + 1), view, i == 0 ? -2.5f : 2f, 5f + i * 0.6f, 1f);
            Add<SpriteRenderer>(cloud, "sprite", Sprite("Cloud"));
            Add<FloatMovement>(cloud, "amplitudeX", 0.4f, "speedX", 0.5f, "amplitudeY", 0.15f, "speedY", 1f,
                "amplitudeRot", 4f, "speedRot", 1.2f, "randomDesviation", 0.3f);
            // The face is a child of the cloud, so it gets KeepRotation while the cloud rocks.
            Add<KeepRotation>(Add<SpriteRenderer>(Make("CloudFace", cloud), "sprite", Sprite("CloudFace")).gameObject);
        }
        Add<Arrow>(Add<SpriteRenderer>(Make("Arrow", view, 3.2f, 1.5f, 0.5f), "sprite", Sprite("Arrow")).gameObject, "Amplitude", 0.2f);
    }

    // The arrows ride on the camera at the screen's sides (at the same share of its width when portrait); as world
    // objects they are touched only while playing.
    static void BuildArrows(GameObject cam, SceneController scene)
    {
        string[] names = { "ArrowLeft", "ArrowRight" };
        // With a 16:9 aspect (1.78), side is 5.5; with 4:3 (1.33), it is 4.125. The arrows are
        // placed 7 in front of the camera.
        float side = 5.5f * cam.GetComponent<Camera>().aspect * 9f / 16f;
        for (int i = 0; i < 2; i++)
        {
            // delta is declared inside the loop, so each listener captures its own value of -1 or
            // 1.
            int delta = i == 0 ? -1 : 1;
            GameObject arrow = Make(names[i], cam, delta * side, 0f, 7f);
            Add<SpriteRenderer>(arrow, "sprite", Sprite(names[i]));
            Add<BoxCollider2D>(arrow, "size", new Vector2(1f, 1f));
            arrow.AddComponent<Button>().onClick.AddPersistentListener(() => scene.ChangeRoom(delta));
        }
    }

    // The game's canvas: the cinema bars and the title with its buttons.
    static GameTitleController BuildGameUI(GameDelegate game)
    {
        GameObject ui = UI("GameUI", null, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height).gameObject;
        ui.AddComponent<Canvas>();
        GameUIManager manager = ui.AddComponent<GameUIManager>();
        // The bars' height and offset are read from introBarsHeight on the new GameUIManager. The
        // bars start black and hidden.
        Image top = Image("TopIntroBar", ui, 0f, manager.introBarsHeight, Screen.width, manager.introBarsHeight);
        Image bottom = Image("BottomIntroBar", ui, 0f, -manager.introBarsHeight, Screen.width, manager.introBarsHeight);
        top.color = bottom.color = Color.black;
        top.gameObject.SetActive(false);
        bottom.gameObject.SetActive(false);

        GameObject titleObject = UI("GameTitle", ui, 0f, 0f, Screen.width, Screen.height).gameObject;
        CanvasGroup titleGroup = Group(titleObject);
        GameTitleController title = titleObject.AddComponent<GameTitleController>();
        RawImage background = UI("TitleBackground", titleObject, 0f, 0f, Screen.width, Screen.height).gameObject.AddComponent<RawImage>();
        // The background ignores raycasts, so taps reach the title's buttons above it.
        background.raycastTarget = false;
        background.gameObject.AddComponent<AnimateUI_UV>();
        Image cloud = Image("TitleCloud", titleObject, 0f, 150f, 1200f, 600f);
        Image rainbow = Image("Rainbow", titleObject, 0f, 250f, 1000f, 400f);
        Image happy = Image("Happy", titleObject, 0f, 145f, 600f, 160f);
        Image daycare = Image("Daycare", titleObject, 0f, 20f, 800f, 180f);
        Image stories = Image("Stories", titleObject, 0f, -30f, 500f, 120f);
        Image("DestroyOnAndroid", titleObject, 0f, -480f, 300f, 80f).gameObject.AddComponent<DestroyOnAndroid>();
        // The title breathes the group's scale while ButtonFeedback squashes the button's own.
        RectTransform playGroup = UI("PlayButtonGroup", titleObject, 0f, -250f, 320f, 320f);
        // The play button fills its 320-wide group exactly.
        Button play = TitleButton("PlayButton", playGroup.gameObject, game.PlayGame, 0f, 0f, 320f);
        TitleButton("ParentalControlButton", titleObject, game.OnParentalControlButtonTap, 760f, 380f, 160f);
        Button buy = TitleButton("BuyFullVersionButton", titleObject, game.OnBuyFullVersionButtonTap, 760f, -380f, 240f);
        // The buy button is also handed to GameUIManager as buyFullVersionButton.
        buy.gameObject.AddComponent<DestroyInFullVersion>();

        Set(title, "CloudTransform", cloud.rectTransform, "CloudImage", cloud, "RainbowTransform", rainbow.rectTransform, "RainbowImage", rainbow,
            "HappyTransform", happy.rectTransform, "DaycareTransform", daycare.rectTransform,
            "StoriesTransform", stories.rectTransform, "StoriesImage", stories,
            "ButtonPlayTransform", playGroup, "ButtonPlayImage", play.GetComponent<Image>());
        Set(manager, "topIntroBar", top.transform, "bottomIntroBar", bottom.transform, "gameTitleGroup", titleGroup, "buyFullVersionButton", buy.gameObject);
        return title;
    }

    // Room 7's offer of the full version: its sign shows the background (the game pauses), whose buy button goes
    // through the gate to the store and whose tap hides it again. Gone in the full version.
    static void BuildFullVersionOffer(GameObject view)
    {
        RectTransform offer = UI("FullVersionOffer", view, 0f, 0f, Screen.width, Screen.height);
        offer.gameObject.AddComponent<Canvas>();
        offer.gameObject.AddComponent<DestroyInFullVersion>();
        BuyFullVersionController controller = offer.gameObject.AddComponent<BuyFullVersionController>();
        LabelledButton("OfferSign", offer.gameObject, "Full version", controller.ShowBuyFullVersionBackground, 0f, 200f);
        Image particle = Image("ParticleImage", offer.gameObject, 0f, 200f, 300f, 300f);
        // The background is a full-screen button with a fully transparent image, so a tap anywhere
        // on it hides it. The buy button is its child, so it shows and hides with it.
        Button background = Button("Background", offer.gameObject, controller.HideBuyFullVersionBackground, 0f, 0f, Screen.width, Screen.height);
        background.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        LabelledButton("BuyButton", background.gameObject, "Buy", controller.OnBuyFullVersionTap, 0f, -200f);
        // The background starts inactive, until the sign's tap shows it.
        background.gameObject.SetActive(false);
        Set(controller, "Background", background.GetComponent<Image>(), "ParticleImage", particle, "ParticleTransform", particle.rectTransform);
    }

    // A title Button that squashes and springs back, then acts.
    static Button TitleButton(string name, GameObject parent, UnityAction action, float x, float y, float size)
    {
        // The Button itself gets no action: the action is reached only through ButtonFeedback's
        // onTap event, which also plays the TitleButtonTap clip.
        Button button = Button(name, parent, null, x, y, size, size);
        UnityEvent onTap = new UnityEvent();
        onTap.AddPersistentListener(action);
        Add<ButtonFeedback>(button.gameObject, "onTap", onTap, "audioOnTap", Clip("TitleButtonTap"));
        return button;
    }
}
