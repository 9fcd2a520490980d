/*
 * Plays the kitchen's objects by scripted taps and drags, reaching every object by a path under
 * the kitchen room, and checks what each one shows, logs and holds afterwards. Small helpers add
 * that path prefix and the TouchCollider child the finger grabs, wait half a second after each
 * action, and read private counters through SceneKit.Get. MaxTurn instead steps the host frame by
 * frame during a drag, to catch how far a view tilts before it settles back. Within a test each
 * action builds on the state the earlier ones left, so a glass filled early is already full when a
 * later pour is tried.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The kitchen's tap, jug, glasses and bowls, blender, pan, oven and plate, played in the Kitchen (room 2).
public class KitchenSceneTests
{
    /// <summary>
    /// Path prefix of the kitchen room; every helper below puts it in front of its paths.
    /// </summary>
    const string K = "Rooms/Kitchen/";

    /// <summary>
    /// A playing session plus two right arrows, with one second for each slide, which ends in the
    /// kitchen.
    /// </summary>
    static Session Kitchen() => Play.Game().Run("wait 2", "tap PlayButton", "wait 14", "tap ArrowRight", "wait 1", "tap ArrowRight", "wait 1");

    /// <summary>
    /// Grabs what by its TouchCollider child and drops it on onto; the trailing 1 is the same last
    /// argument MaxTurn passes to Input.Drag. Returns the session so that drags can be chained.
    /// </summary>
    static Session Drag(Session s, string what, string onto) => s.Run("drag " + K + what + "/TouchCollider " + K + onto + " 1", "wait 0.5");

    static Session Tap(Session s, string what) => s.Run("tap " + K + what, "wait 0.5");

    /// <summary>
    /// Drags one ingredient from the stack's cluster onto the pan's receiver; each call adds one
    /// step of pan content.
    /// </summary>
    static void AddIngredient(Session s) => s.Run("drag " + K + "IngredientStack/DragAndDropFromCluster " + K + "CookingPan/PanReceiver 1", "wait 0.5");

    static bool Shown(Session s, string path) => s.Shown(K + path);

    static T Get<T>(Session s, string path) where T : Component => s.Get<T>(K + path);

    static bool Full(Session s, string eatable) => Get<InteractableEatable>(s, eatable).IsFull();

    /// <summary>
    /// The jug's private numServings count, read through SceneKit.Get and cast to int.
    /// </summary>
    static int Servings(Session s) => (int)SceneKit.Get(Get<Jug>(s, "Jug"), "numServings");

    /// <summary>
    /// The first character listed in the kitchen room's RoomCharacters.
    /// </summary>
    static Character Kid(Session s) => s.Get<RoomController>("Rooms/Kitchen").RoomCharacters[0];

    // The largest turn (degrees) a view makes while the finger carries what over onto.
    static float MaxTurn(Session s, string what, string onto, string view)
    {
        Transform t = s.Find(K + view).transform;
        Input.Drag(s.Find(K + what + "/TouchCollider"), s.Find(K + onto), 1f);
        double max = 0;
        // The host is stepped while the drag is still busy so the tilt is caught mid-pour; once
        // the object is dropped the view stands upright again, as the jug test checks.
        while (Input.Busy)
        {
            Host.Step();
            // The angle between a rotation q and identity is 2·acos(|dot(q, identity)|). Abs
            // treats q and −q as the same turn, and Min stops rounding above 1 from making Acos
            // return NaN. A 90° turn about z gives a dot of about 0.707, an acos of 45°, doubled
            // to 90.
            max = Math.Max(max, 2 * Math.Acos(Math.Min(1f, Math.Abs(Quaternion.Dot(t.localRotation, Quaternion.identity)))) * 180 / Math.PI);
        }
        // Lets the drop finish before the caller checks the results.
        s.Run("wait 0.5");
        return (float)max;
    }

    [Fact]
    public void TheTapRunsWaterThatFillsGlassesCleansBowlsRefillsTheJugAndEmptiesAFullPan()
    {
        // Tapping the tap starts running water: the water view and the receiver are on, and a
        // looping source in the room's audio list plays.
        Session s = Tap(Kitchen(), "KitchenTap/TouchDetector");
        KitchenTap tap = Get<KitchenTap>(s, "KitchenTap");
        AudioSource running = s.Get<RoomController>("Rooms/Kitchen").RoomAudioSources.Find(a => a.clip.name == "OnWateringPlants");
        Assert.True(tap.IsRunningWater && Shown(s, "KitchenTap/Water") && tap.KitchenReceiver.enabled);
        Assert.True(s.Printed("[sound] OnFaucetTap") && running.isPlaying && running.loop);

        // Under running water a glass fills and a bowl is emptied of food. A jug poured once into
        // Glass3 goes back to three servings with the refill sound, and a pan holding one
        // ingredient is emptied.
        Drag(s, "Glass1", "KitchenTap/KitchenTapReceiver");
        Assert.True(Shown(s, "Glass1/View/Water"));
        Drag(s, "Bowl1", "KitchenTap/KitchenTapReceiver");
        Assert.False(Shown(s, "Bowl1/View/Food") || Full(s, "Bowl1"));
        Drag(Drag(s, "Jug", "Glass3"), "Jug", "KitchenTap/KitchenTapReceiver");
        Assert.True(Servings(s) == 3 && s.Printed("[sound] JarRefill"));
        AddIngredient(s);
        Drag(s, "CookingPan", "KitchenTap/KitchenTapReceiver");
        Assert.False(Get<CookingPan>(s, "CookingPan").IsFull || Shown(s, "CookingPan/View/PanContent"));

        // A second tap turns everything off again and removes the looping source from
        // RoomAudioSources.
        Tap(s, "KitchenTap/TouchDetector");
        Assert.False(tap.IsRunningWater || Shown(s, "KitchenTap/Water") || tap.KitchenReceiver.enabled || running.isPlaying);
        Assert.DoesNotContain(running, s.Get<RoomController>("Rooms/Kitchen").RoomAudioSources);
    }

    [Fact]
    public void TheJugTiltsOverAGlassAndPoursThreeServings()
    {
        Session s = Kitchen();
        // Over a glass the jug's view turns more than 80 degrees; after one of its three servings
        // the content view has a y scale of 0.5.
        Assert.True(MaxTurn(s, "Jug", "Glass3", "Jug/View") > 80f);
        Assert.True(Shown(s, "Glass3/View/Water") && s.Find(K + "Jug/View/JugContent").transform.localScale == new Vector3(1f, 0.5f, 1f));
        // Dropped mid-pour, the jug stands upright again.
        s.Run("drag " + K + "Jug/TouchCollider " + K + "Glass2 0.5", "wait 0.5");
        Assert.True(s.Find(K + "Jug/View").transform.localRotation == Quaternion.identity);
        // The half-length drag still filled Glass2, so Glass1 takes the third serving and the jug
        // is left without content.
        Drag(s, "Jug", "Glass1");
        Assert.True(Shown(s, "Glass2/View/Water") && Shown(s, "Glass1/View/Water"));
        Assert.False(Shown(s, "Jug/View/JugContent") || Get<InteractableServing>(s, "Jug").HasContent);
    }

    [Fact]
    public void FruitInTheBlenderBecomesJuiceThatItPoursIntoAGlass()
    {
        Session s = Kitchen();
        Transform orange = s.Find(K + "Orange").transform, apple = s.Find(K + "Apple").transform;
        Vector3 start = orange.position, appleStart = apple.position;
        // The orange tips the blender lid past 80 degrees, turns into orange juice and goes back
        // to where it started.
        Assert.True(MaxTurn(s, "Orange", "Blender/BlenderReceiver", "Blender/View/BlenderTopView") > 80f);
        Assert.True(s.Printed("[sound] OnSuccess") && Shown(s, "Blender/View/BlenderOrangeJuice") && orange.position == start);

        // Full: the lid stays shut and the fruit is left where it was dropped.
        Assert.Equal(0f, MaxTurn(s, "Apple", "Blender/BlenderReceiver", "Blender/View/BlenderTopView"));
        Assert.True(apple.position != appleStart && Shown(s, "Blender/View/BlenderOrangeJuice") && !Shown(s, "Blender/View/BlenderAppleJuice"));

        // Pouring the blender fills Glass1 with orange juice and leaves the blender empty.
        Drag(s, "Blender", "Glass1");
        Assert.True(Shown(s, "Glass1/View/OrangeJuice"));
        Assert.False(Shown(s, "Blender/View/BlenderOrangeJuice") || Get<InteractableServing>(s, "Blender").HasContent);
    }

    [Fact]
    public void IngredientsFillThePanInThreeStepsAndThePanServesBowls()
    {
        // The stack is first dropped on the floor, then Ingredient3 is dragged back onto its
        // receiver. The cluster lays out its first three children at x −0.2, 0 and 0.2, rounded to
        // three places to ignore float noise.
        Session s = Kitchen().Run("drag " + K + "IngredientStack/DragAndDropFromCluster " + K + "Floor", "wait 0.5");
        Transform group = Drag(s, "Ingredient3", "IngredientStack/ReceiverCluster").Find(K + "IngredientStack/ClusterGroup").transform;
        Assert.Equal(new[] { -0.2f, 0f, 0.2f }, new[] { 0, 1, 2 }.Select(i => (float)Math.Round(group.GetChild(i).localPosition.x, 3)));
        Transform content = s.Find(K + "CookingPan/View/PanContent").transform;
        ParticleSystem success = s.Get<ParticleSystem>("SuccessParticles");
        // Each ingredient raises the pan content's y scale by one step, to 0.6, 0.8 and then 1.
        // Stopping the particles first proves that each add plays them again.
        foreach (float height in new[] { 0.6f, 0.8f, 1f })
        {
            success.Stop();
            AddIngredient(s);
            Assert.True(content.gameObject.activeInHierarchy && success.isPlaying);
            Assert.Equal(height, content.localScale.y, 3);
        }
        // Filling the pan does not use up the stack: its three children stay in place.
        Assert.Equal(3, s.Find(K + "IngredientStack/ClusterGroup").transform.childCount);
        Drag(s, "CookingPan", "Bowl2");
        Assert.True(Shown(s, "Bowl2/View/Food") && Full(s, "Bowl2"));
    }

    [Fact]
    public void APanInTheOvenShutsItLightsItAndRingsTwoSecondsLater()
    {
        // With the door opened by a tap, storing the pan shuts the door and lights the oven, with
        // no alarm yet. The drag's 0.5 s plus 1.6 s passes two seconds, so the alarm rings and the
        // light goes out.
        Session s = Tap(Kitchen(), "Oven/OvenDoor");
        Door door = Get<Door>(s, "Oven/OvenDoor");
        Drag(s, "CookingPan", "Oven/ReceiverStorable");
        Assert.True(Get<InteractableStorable>(s, "CookingPan").IsStored && Shown(s, "Oven/OvenLight"));
        Assert.False(door.GetIfDoorOpen() || s.Printed("[sound] OnOvenFinished"));
        s.Run("wait 1.6");
        Assert.True(s.Printed("[sound] OnOvenFinished") && !Shown(s, "Oven/OvenLight"));

        // Opened before the two seconds are up: no alarm, the light stays on.
        Tap(s, "Oven/OvenDoor");
        // The pan is taken out to Glass1, stored again, and then the door is opened. 0.5 + 1.5 s
        // later, more than two seconds after storing, the number of alarm lines is still one.
        Drag(s, "CookingPan", "Glass1");
        Drag(s, "CookingPan", "Oven/ReceiverStorable");
        Tap(s, "Oven/OvenDoor").Run("wait 1.5");
        Assert.True(Shown(s, "Oven/OvenLight"));
        Assert.Single(s.Lines.FindAll(line => line == "[sound] OnOvenFinished"));

        // Something else stored there leaves it dark.
        Drag(s, "CookingPan", "Glass1");
        // With the door left open, storing a glass keeps the door open and the light off.
        Drag(s, "Glass2", "Oven/ReceiverStorable");
        Assert.True(Get<InteractableStorable>(s, "Glass2").IsStored && door.GetIfDoorOpen() && !Shown(s, "Oven/OvenLight"));
    }

    [Fact]
    public void FruitOnARestingPlateRidesOnItAndHoldsItDown()
    {
        Session s = Kitchen();
        Transform plate = s.Find(K + "Plate").transform;
        // The apple dropped on the plate is reparented under the plate's view at 0.2 above it, and
        // it follows when the plate is moved.
        Drag(s, "Apple", "Plate/PlateReceiver");
        Transform apple = s.Find(K + "Plate/View/Apple").transform;
        Assert.Equal(plate.position + new Vector3(0f, 0.2f, 0f), apple.position);
        plate.position += Vector3.right * 0.3f;
        Assert.Equal(plate.position + new Vector3(0f, 0.2f, 0f), apple.position);
        // While fruit is on it the plate cannot be picked up; the drag logs nothing at its
        // collider.
        Drag(s, "Plate", "Glass1");
        Assert.True(s.Printed("[touch] nothing at " + K + "Plate/TouchCollider"));

        // Dragging the apple off puts it back directly under the kitchen. The plate can then be
        // worn on the child's left arm.
        Drag(s, "Plate/View/Apple", "Glass1");
        Assert.Equal(K + "Apple", Session.PathOf(apple));
        Character kid = Kid(s);
        InteractableWearable held = Get<InteractableWearable>(s, "Plate");
        Drag(s, "Plate", kid.name + "/LeftArmReceiver");
        Assert.True(held.IsWeared && held == kid.LeftHandInteractable);
        // An orange dropped on a worn plate's receiver stays directly under the kitchen rather
        // than riding on the plate.
        s.Run("drag " + K + "Orange/TouchCollider " + Session.PathOf(plate.Find("PlateReceiver")) + " 1", "wait 0.5");
        Assert.Equal(K + "Orange", Session.PathOf(s.Find(K + "Orange").transform));
    }

    [Fact]
    public void ServingIsRefusedToFullCoveredOrShutEatablesOfTheWrongTypeAndByBusyOrEmptyServers()
    {
        Session s = Kitchen();
        // A jug poured on a bowl and an empty blender poured on a glass fill nothing.
        Drag(s, "Jug", "Bowl2");
        Drag(s, "Blender", "Glass1");
        Assert.False(Full(s, "Bowl2") || Full(s, "Glass1"));
        // The second pour into the already full Glass3 is refused, so the servings drop only from
        // 3 to 2.
        Drag(Drag(s, "Jug", "Glass3"), "Jug", "Glass3");
        Assert.Equal(2, Servings(s));
        // A server marked busy pours nothing.
        Get<InteractableServing>(s, "Jug").IsBusy = true;
        Drag(s, "Jug", "Glass2");
        Assert.False(Full(s, "Glass2"));

        // Glass2 stored in the oven behind a shut door refuses a pour. With the door open but the
        // receiver covered it still refuses; once uncovered it fills.
        Tap(s, "Oven/OvenDoor");
        Drag(s, "Glass2", "Oven/ReceiverStorable");
        Tap(s, "Oven/OvenDoor");
        Drag(s, "Jug", "Glass2");
        Assert.False(Full(s, "Glass2"));
        Tap(s, "Oven/OvenDoor");
        Get<ReceiverStorable>(s, "Oven/ReceiverStorable").IsCovered = true;
        Drag(s, "Jug", "Glass2");
        Assert.False(Full(s, "Glass2"));
        Get<ReceiverStorable>(s, "Oven/ReceiverStorable").IsCovered = false;
        Drag(s, "Jug", "Glass2");
        Assert.True(Full(s, "Glass2"));
    }

    [Fact]
    public void TheJugCountsThreeServingsPoursNothingEmptyAndRefillsOnlyWhenNotFull()
    {
        // With the tap running, a full jug dragged to it stays at 3 and plays no refill sound.
        Session s = Tap(Kitchen(), "KitchenTap/TouchDetector");
        Drag(s, "Jug", "KitchenTap/KitchenTapReceiver");
        Assert.Equal(3, Servings(s));
        Assert.False(s.Printed("[sound] JarRefill"));
        foreach (string glass in new[] { "Glass3", "Glass2", "Glass1" })
        {
            Drag(s, "Jug", glass);
        }
        Assert.Equal(0, Servings(s));
        // After being dragged to the child's head, Glass1 is no longer full, and the empty jug
        // cannot fill it again.
        Character kid = Kid(s);
        s.Run("drag " + K + "Glass1/TouchCollider " + K + kid.name + "/HeadReceiver 3", "wait 0.5");
        Assert.False(Full(s, "Glass1"));
        Drag(s, "Jug", "Glass1");
        Assert.False(Full(s, "Glass1"));

        // A refill at the tap plays the sound, restores the jug's content and sets the content
        // scale back to one. The next pour fills Glass1 and leaves 2 servings.
        Drag(s, "Jug", "KitchenTap/KitchenTapReceiver");
        Assert.True(s.Printed("[sound] JarRefill") && Get<InteractableServing>(s, "Jug").HasContent);
        Assert.Equal(Vector3.one, s.Find(K + "Jug/View/JugContent").transform.localScale);
        Drag(s, "Jug", "Glass1");
        Assert.True(Full(s, "Glass1"));
        Assert.Equal(2, Servings(s));
    }

    [Fact]
    public void TheBlendersContentNumberIsTheFruitsJuiceAndPicksTheGlasssView()
    {
        Session s = Kitchen();
        // The apple sets the blender's RefillType to 3 and shows only the apple juice view.
        Drag(s, "Apple", "Blender/BlenderReceiver");
        Assert.Equal(3, Get<InteractableServing>(s, "Blender").RefillType);
        Assert.True(Shown(s, "Blender/View/BlenderAppleJuice") && !Shown(s, "Blender/View/BlenderOrangeJuice") && !Shown(s, "Blender/View/BlenderWater"));
        // Pouring puts the glass's AppleJuice object first in FoodViews and shows it instead of
        // water; the receiver's private contentNum returns to 0.
        Drag(s, "Blender", "Glass1");
        InteractableEatable glass = Get<InteractableEatable>(s, "Glass1");
        Assert.Same(s.Find(K + "Glass1/View/AppleJuice"), glass.FoodViews[0]);
        Assert.True(Shown(s, "Glass1/View/AppleJuice") && !Shown(s, "Glass1/View/Water"));
        Assert.Equal(0, (int)SceneKit.Get(Get<BlenderReceiver>(s, "Blender/BlenderReceiver"), "contentNum"));
        // The orange then sets RefillType to 2 and swaps the juice view.
        Drag(s, "Orange", "Blender/BlenderReceiver");
        Assert.Equal(2, Get<InteractableServing>(s, "Blender").RefillType);
        Assert.True(Shown(s, "Blender/View/BlenderOrangeJuice") && !Shown(s, "Blender/View/BlenderAppleJuice"));
    }
}
