/*
 * Plays past the introduction and checks the dock that holds buttons for the children not in the
 * current room: opening and closing it, which buttons it offers, pulling a button up to put its
 * child in the room, dropping a child back on it, and where the buttons sit. Helpers read the
 * scene controller and button transforms directly. DragButton turns sideways world distances into
 * screen pixels, so drags can land on either side of the dock's thresholds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DockTests
{
    static readonly string[] Kids = { "Neil", "Mia", "Gus", "Coco", "Matt" };

    static Session Playing(params string[] options)
    {
        return Play.Game(options).Run("wait 2", "tap PlayButton", "wait 14");
    }

    static bool InRoom(string kid)
    {
        return SceneController.instance.GetActualRoom().RoomCharacters.Exists(c => c.name == kid);
    }

    static string[] Away()
    {
        // Keeps the order of Kids, so it can be compared element by element with Offered.
        return Kids.Where(k => !InRoom(k)).ToArray();
    }

    static string[] Offered(Session s)
    {
        return Kids.Where(k => s.Shown(k + "Button")).ToArray();
    }

    static float ViewY(Session s, string kid)
    {
        return s.Find(kid + "Button/View").transform.localPosition.y;
    }

    static float DockY(Session s)
    {
        return s.Find("CharacterSelectionDock/BottomAnchor/Dock").transform.localPosition.y;
    }

    static float[] Slots(Session s)
    {
        // Each x is rounded to two decimals and listed in Kids order, not left to right, so tests
        // that reorder buttons sort first.
        return Offered(s).Select(k => Mathf.Round(s.Find(k + "Button").transform.localPosition.x * 100f) / 100f).ToArray();
    }

    static float[] Centred(int n)
    {
        // Slots 0.7 apart around 0, rounded like Slots so equal values compare exactly: for n = 4,
        // i - 1.5 gives -1.5, -0.5, 0.5 and 1.5, and times 70, rounded and divided by 100, these
        // become -1.05, -0.35, 0.35 and 1.05.
        return Enumerable.Range(0, n).Select(i => Mathf.Round((i - (n - 1) / 2f) * 70f) / 100f).ToArray();
    }

    static Vector2 ScreenOf(GameObject go)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
        return new Vector2(p.x, p.y);
    }

    static int marks;

    // A named empty object at that screen point, for the finger to aim at.
    static string Mark(Vector2 screen)
    {
        // The prefix increment makes the first name Mark1, and the static counter keeps names
        // unique for the whole run.
        GameObject mark = new GameObject("Mark" + ++marks);
        // ScreenToWorldPoint reads z as distance from the camera, so the mark sits 4 units in
        // front of it.
        mark.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 4f));
        return mark.name;
    }

    // Drags a child's button to a point dx units sideways (measured where the dock measures them: at the depth of the
    // press point) and dy pixels up from where the finger presses it.
    static void DragButton(Session s, string kid, float dx, float dy)
    {
        GameObject detector = s.Find(kid + "Button/TouchDetector");
        Vector2 press = ScreenOf(detector);
        float depth = detector.transform.position.z - Camera.main.transform.position.z;
        // The world x spanned by 100 pixels at that depth; dx * 100 / unit turns units into
        // pixels, e.g. with unit 0.5 a dx of 0.9 becomes 180 pixels.
        float unit = Camera.main.ScreenToWorldPoint(new Vector3(press.x + 100f, press.y, depth)).x
            - Camera.main.ScreenToWorldPoint(new Vector3(press.x, press.y, depth)).x;
        s.Run("drag " + kid + "Button/TouchDetector " + Mark(press + new Vector2(dx * 100f / unit, dy)));
    }

    [Fact]
    public void TheHandleOpensAndClosesTheDockByTapOrDragAndARoomChangeClosesIt()
    {
        Session s = Playing();
        CharacterSelectionDockSlider slider = s.Get<CharacterSelectionDockSlider>("DockButton");
        string[] away = Away();
        s.Run("tap DockButton", "wait 0.1");
        Assert.True(slider.dockOpened);
        // At 0.1 s into opening, the second offered button has risen above the first and the
        // third.
        Assert.True(ViewY(s, away[1]) > ViewY(s, away[0]) && ViewY(s, away[1]) > ViewY(s, away[2]));
        s.Run("wait 1");
        Assert.Equal(0.83f, DockY(s), 2);
        Assert.All(away, k => Assert.Equal(0f, ViewY(s, k), 2));
        Assert.True(s.Printed("[sound] OpenWindow"));

        s.Run("tap DockButton", "wait 1");
        Assert.False(slider.dockOpened);
        Assert.Equal(0f, DockY(s), 2);
        // Closed, each button's view rests 1.3 below its open height.
        Assert.All(away, k => Assert.Equal(-1.3f, ViewY(s, k), 2));
        Assert.True(s.Printed("[sound] ParentalGateWrongButton"));

        float start = Time.time;
        s.Run("drag DockButton ArrowRight 2");
        Assert.True(Time.time - start < 1f);
        s.Run("wait 1");
        Assert.True(slider.dockOpened);
        Assert.Equal(0.83f, DockY(s), 2);
        s.Run("drag DockButton BottomRightAnchor", "wait 1");
        Assert.False(slider.dockOpened);
        Assert.Equal(0f, DockY(s), 2);

        // A room change while the dock is open must close it.
        s.Run("tap DockButton", "wait 1", "tap ArrowRight", "wait 1.5");
        Assert.False(slider.dockOpened);
        Assert.Equal(0f, DockY(s), 2);
    }

    [Fact]
    public void PullingAButtonUpPutsItsChildInTheRoomStillDraggedByTheSameFinger()
    {
        Session s = Playing().Run("tap ArrowRight", "wait 1.5", "tap DockButton", "wait 1");
        string kid = Away()[0];
        Vector2 to = ScreenOf(s.Find(kid + "Button/TouchDetector")) + new Vector2(300f, 250f);
        s.Run("drag " + kid + "Button/TouchDetector " + Mark(to));
        Assert.True(InRoom(kid));
        Assert.Same(s.Find("Rooms/Playground").transform, s.Find(kid).transform.parent);
        // The child lands under the finger, with its collider within 30 pixels of the drop point
        // sideways.
        Assert.InRange(ScreenOf(s.Find(kid + "/TouchCollider")).x - to.x, -30f, 30f);
        Assert.True(s.Printed("[sound] OnDrop"));
        Assert.True(s.Get<ParticleSystem>("SmokeParticles").isPlaying);
        s.Run("wait 0.3");
        Assert.False(s.Shown(kid + "Button"));
        // The two buttons left close up around the centre.
        Assert.Equal(Centred(2), Slots(s));
    }

    [Fact]
    public void DroppingAChildOnTheOpenDockTakesOffWhatItWearsAndParksItAndOnAClosedDockNothingHappens()
    {
        Session s = Playing().Run("tap ArrowRight", "wait 1.5", "tap ArrowLeft", "wait 1.5");
        string kid = SceneController.instance.GetActualRoom().RoomCharacters[0].name;
        InteractableWearable can = s.Get<InteractableWearable>("WateringCan");
        // Dropping on the detector with the dock closed changes nothing: the can stays worn and
        // the child stays in the room.
        s.Run("drag WateringCan/TouchCollider " + kid + "/LeftArmReceiver", "drag " + kid + "/TouchCollider CharacterDetector", "wait 0.5");
        Assert.True(can.IsWeared && s.Find(kid).activeSelf && InRoom(kid));

        s.Run("tap DockButton", "wait 1", "drag " + kid + "/TouchCollider CharacterDetector", "wait 0.5");
        Assert.False(can.IsWeared || s.Find(kid).activeSelf || InRoom(kid));
        Assert.True(can.gameObject.activeInHierarchy);
        Assert.True(s.Shown(kid + "Button"));
        Assert.Equal(0f, ViewY(s, kid), 2);
        Assert.True(s.Printed("[sound] CloseWindow"));
        // Sorted, because the returning button need not take the position its Kids order would
        // suggest.
        Assert.Equal(Centred(4), Slots(s).OrderBy(x => x));
    }

    [Fact]
    public void AfterTheIntroductionAndEveryRoomChangeTheDockOffersTheChildrenNotInTheRoom()
    {
        Session s = Playing();
        // Equal also checks order, which both sides take from Kids.
        Assert.Equal(Away(), Offered(s));
        for (int room = 1; room <= 3; room++)
        {
            s.Run("tap ArrowRight", "wait 1.5");
            Assert.Equal(Away(), Offered(s));
        }
    }

    [Fact]
    public void APullNeedsMoreThan100PixelsUpAndASidewaysSlipOver1Point1UnitsPutsTheButtonBack()
    {
        Session s = Playing().Run("tap ArrowRight", "wait 1.5", "tap DockButton", "wait 1");
        string kid = Away()[0];
        // Each drag sits on one side of a threshold: 90 pixels up is too short, 2 units sideways
        // slips too far, and 0.9 units with 400 pixels up pulls.
        DragButton(s, kid, 0f, 90f);
        s.Run("wait 0.5");
        Assert.False(InRoom(kid));
        Assert.Equal(0f, ViewY(s, kid), 2);

        DragButton(s, kid, 2f, 130f);
        s.Run("wait 0.5");
        Assert.False(InRoom(kid));
        Assert.True(s.Shown(kid + "Button"));
        Assert.Equal(0f, ViewY(s, kid), 2);

        DragButton(s, kid, 0.9f, 400f);
        // No wait is needed here, because the child is in the room as soon as the drag ends.
        Assert.True(InRoom(kid));
        Assert.False(s.Shown(kid + "Button"));
    }

    [Fact]
    public void ButtonsSit07ApartCentredAReturningOneTakesTheLastSlotAndAScrolledRowIsPulledBackOnlyIfWiderThanTheScreen()
    {
        Session s = Playing("--portrait").Run("tap ArrowRight", "wait 1.5", "tap ArrowRight", "wait 1.5", "tap ArrowRight", "wait 1.5",
            "tap DockButton", "wait 1");
        // After three room changes, the room holds none of the five children, so all five buttons
        // are offered.
        Assert.Equal(Centred(5), Slots(s));
        Transform row = s.Find("CharacterSelectionDock/BottomAnchor/Dock/CharactersGroup").transform;
        float halfWidth = s.Find("BottomRightAnchor").transform.localPosition.x;
        // Shifting the row one unit left by hand stands in for a scroll.
        row.localPosition = new Vector3(-1f, 0f, 0f);
        // Neil is scrolled off the screen; Gus is still on it.
        DragButton(s, "Gus", 0f, 700f);
        s.Run("wait 0.5");
        Assert.Equal(Centred(4), Slots(s));
        // With four buttons, the row stays where it was scrolled.
        Assert.Equal(-1f, row.localPosition.x, 2);

        s.Run("drag Gus/TouchCollider CharacterDetector", "wait 0.5");
        // Gus is third in Kids, so Slots(s)[2] is his, and it must now be the rightmost slot, 1.4.
        Assert.Equal(Centred(5).Last(), Slots(s)[2]);
        Assert.Equal(Centred(5), Slots(s).OrderBy(x => x));
        // The row x that puts the point 6 × 0.35 = 2.1 right of its centre, one spacing past the
        // last slot at 1.4, on the right anchor at halfWidth.
        Assert.Equal(-(6 * 0.35f - halfWidth), row.localPosition.x, 2);
    }
}
