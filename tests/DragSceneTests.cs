/*
 * Plays into the kitchen or bedroom and checks how dragged things behave: following the finger,
 * falling or going back, being worn, eaten, stored, stacked, binned or pushed off the table. Most
 * tests run whole drags through Run commands. Hold starts a drag with Input.Drag and runs only
 * part of it, so a test can look mid-drag, and Settle then steps the host until input is idle. The
 * last tests call receivers, eatables and the character directly, with no input at all.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DragSceneTests
{
    /// <summary>
    /// Path prefixes: K is the kitchen, B the bedroom and C the cupboard inside the kitchen, each
    /// ending in a slash so names can be appended directly.
    /// </summary>
    const string K = "Rooms/Kitchen/", B = "Rooms/Bedroom/", C = K + "Cupboard/", Floor = K + "Floor";

    static Session Room(int arrows)
    {
        // Each right arrow gets one second to finish the room change; after two the tests use
        // kitchen paths, and after four bedroom paths.
        Session s = Play.Game().Run("wait 2", "tap PlayButton", "wait 14");
        for (int i = 0; i < arrows; i++)
        {
            s.Run("tap ArrowRight", "wait 1");
        }
        return s;
    }

    // Neil pulled out of the dock in front of the wardrobe.
    static Session Bedroom()
    {
        return Room(4).Run("tap DockButton", "wait 1", "drag NeilButton/TouchDetector " + B + "Wardrobe/Door", "wait 2");
    }

    // The child the introduction leaves in the kitchen (picked at random), and its head.
    static Character Kid()
    {
        return SceneController.instance.GetRoom(2).RoomCharacters[0];
    }

    static string Head()
    {
        return K + Kid().name + "/HeadReceiver";
    }

    static string Drag(string item, string target, float seconds = 0.5f)
    {
        // Builds a drag command whose last token is its length in seconds, half a second unless
        // given.
        return "drag " + item + "/TouchCollider " + target + " " + seconds;
    }

    static void Hold(Session s, string item, string target, float seconds, float after)
    {
        // Runs only after seconds of the drag; when after is shorter than seconds, the finger is
        // still down when Hold returns.
        Input.Drag(s.Find(item + "/TouchCollider"), s.Find(target), seconds);
        Host.Run(after);
    }

    static void Settle()
    {
        // Steps frame by frame until any drag in progress finishes.
        while (Input.Busy)
        {
            Host.Step();
        }
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        // Positions must match within a thousandth of a unit; on failure the message shows both
        // vectors.
        Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " != " + actual);
    }

    static int Count(Session s, string line)
    {
        return s.Lines.Count(l => l == line);
    }

    [Fact]
    public void DraggedThingFollowsInsideTheRoomFloatsAndFallsOrJumpsBack()
    {
        Session s = Room(2);
        Interactable ladle = s.Get<Interactable>(K + "Ladle"), milk = s.Get<Interactable>(K + "Milk");
        Hold(s, K + "Ladle", Floor, 1f, 0.5f);
        // Halfway through a one-second hold the ladle is lifted: dragging, its view on layer 31
        // and scaled to 1.3, floating between 0.7 and 3.6 above the floor.
        Assert.True(ladle.DragAndDrop.IsDragging && ladle.View.layer == 31);
        Assert.Equal(1.3f, ladle.View.transform.localScale.x, 3);
        Assert.InRange(ladle.transform.position.y, 0.7f, 3.6f);
        Settle();
        s.Run("wait 2");
        Assert.Equal(1f, ladle.View.transform.localScale.x, 3);
        Assert.Equal(0f, ladle.transform.position.y, 2);
        // Being more than 2 units from its start shows the ladle stayed where it was dropped.
        Assert.True(Vector3.Distance(ladle.transform.position, ladle.DragAndDrop.GetInitialPosition()) > 2f);
        s.Run(Drag(K + "Milk", Floor), "wait 1");
        // The milk, by contrast, goes back to its start.
        Near(milk.DragAndDrop.GetInitialPosition(), milk.transform.position);
    }

    [Fact]
    public void QuickTapDoesNotThrowAndLeavingPlayEndsTheDrag()
    {
        // A 0.05 second drag must not fling the broccoli, so it has no sideways velocity.
        Session s = Room(2).Run(Drag(K + "Broccoli", Floor, 0.05f));
        Vector3 v = s.Get<Rigidbody>(K + "Broccoli").velocity;
        Assert.True(v.x == 0f && v.z == 0f);
        Interactable soup = s.Get<Interactable>(K + "Soup");
        Hold(s, K + "Soup", Floor, 2f, 0.5f);
        Assert.True(soup.DragAndDrop.IsDragging);
        // Back during a drag returns to the title, ends the drag and gives the soup its gravity
        // back.
        s.Run("key back");
        Assert.Equal(GameState.GameTitle, GameManager.instance.gameState);
        Assert.False(soup.DragAndDrop.IsDragging);
        Assert.True(soup.Rigidbody.useGravity);
    }

    [Fact]
    public void DressingPutsHatsToysAndClothesOnAndTakesThemOff()
    {
        Session s = Bedroom().Run(Drag(B + "Cap", "Neil/HeadReceiver"));
        Character neil = s.Get<Character>("Neil");
        Assert.Equal(neil.HeadPivot, neil.HeadInteractable.transform.parent);
        Assert.Equal("Cap", neil.HeadInteractable.name);
        // The beanie replaces the cap, which stops being worn, and hides the top hair; the teddy
        // in the right hand is mirrored to x -0.1.
        s.Run(Drag(B + "Beanie", "Neil/HeadReceiver"), "wait 1", Drag(B + "Teddy", "Neil/RightArmReceiver"));
        Assert.Equal("Beanie", neil.HeadInteractable.name);
        Assert.False(s.Get<InteractableWearable>(B + "Cap").IsWeared);
        Assert.False(neil.CharacterPose.TopHair.activeSelf);
        Assert.Equal(-0.1f, neil.RightHandInteractable.transform.localPosition.x, 3);
        // The wardrobe door is tapped open first, and the pyjamas go to the floor before the body.
        s.Run("tap " + B + "Wardrobe/Door", Drag(B + "Wardrobe/Pyjamas", B + "Floor"), Drag(B + "Wardrobe/Pyjamas", "Neil/BodyReceiver"));
        Assert.Equal("Pyjamas", neil.BodyInteractable.name);
        // Dragging the head detector away takes the hat off and shows the hair again.
        s.Run("drag Neil/HeadTouchDetector " + B + "Floor");
        Assert.Null(neil.HeadInteractable);
        Assert.False(s.Get<InteractableWearable>(B + "Beanie").IsWeared);
        Assert.True(neil.CharacterPose.TopHair.activeSelf);
    }

    [Fact]
    public void FeedingEatsBiteByBiteStopsWhenTakenAwayAndRefillsADisposable()
    {
        Session s = Room(2);
        Character kid = Kid();
        // A six-second hold over the head; stepping until the first eating sound catches the mouth
        // open mid-meal.
        Input.Drag(s.Find(K + "Soup/TouchCollider"), s.Find(Head()), 6f);
        while (!s.Printed("[sound] KidEating"))
        {
            Host.Step();
        }
        Assert.True(kid.CharacterPose.Mouth.activeSelf);
        Settle();
        int bites = Count(s, "[sound] KidEating");
        // The whole hold fits two or three bites.
        Assert.InRange(bites, 2, 3);
        s.Run("wait 3", Drag(K + "Milk", Head(), 3f));
        // The milk is drunk, not eaten, so the eating count stays the same.
        Assert.Equal(bites, Count(s, "[sound] KidEating"));
        Assert.True(s.Printed("[sound] KidDrinking"));
        // Broccoli held over the head brings surprised eyes while it is there and normal eyes once
        // the drag ends.
        Hold(s, K + "Broccoli", Head(), 2f, 1.5f);
        Assert.True(kid.CharacterPose.EyesSurprise.activeSelf);
        Settle();
        Assert.True(kid.CharacterPose.EyesNormal.activeSelf);
        Interactable banana = s.Get<Interactable>(K + "Banana");
        s.Run(Drag(K + "Banana", Head(), 8f), "wait 2");
        // The banana adds exactly three bites, then is back at its start, no longer dragged, with
        // all its food views shown again.
        Assert.Equal(bites + 3, Count(s, "[sound] KidEating"));
        Assert.False(banana.DragAndDrop.IsDragging);
        Near(banana.DragAndDrop.GetInitialPosition(), banana.transform.position);
        Assert.All(banana.InteractableEatable.FoodViews, v => Assert.True(v.activeSelf));
    }

    [Fact]
    public void StoringFillsFreePlacesOfOneSizeBehindDoorsThatOpenOnATap()
    {
        // With the cupboard shut, dragging Cup1 out leaves it stored.
        Session s = Room(2).Run(Drag(C + "Cup1", Floor));
        InteractableStorable cup1 = s.Get<InteractableStorable>(C + "Cup1"), pot = s.Get<InteractableStorable>(K + "Pot");
        Assert.True(cup1.IsStored);
        // With the door open, the shelf refuses the pot while the cups are on it.
        s.Run("tap " + C + "Door", Drag(K + "Pot", C + "Shelf"));
        Assert.False(pot.IsStored);
        s.Run(Drag(C + "Cup1", Floor), Drag(C + "Cup2", Floor));
        Assert.False(cup1.IsStored);
        // With both cups out, the pot goes to MediumPlace1, and Cup1 is then refused.
        s.Run(Drag(K + "Pot", C + "Shelf"), "wait 1", Drag(C + "Cup1", C + "Shelf"));
        Near(s.Find(C + "MediumPlace1").transform.position, pot.transform.position);
        Assert.True(pot.IsStored && !cup1.IsStored);
        // A second tap shuts the door: the shelf is hidden and the pot can't be taken out.
        s.Run("tap " + C + "Door", Drag(K + "Pot", Floor));
        Assert.False(s.Shown(C + "Shelf"));
        Assert.True(pot.IsStored);

        s.Run("tap ArrowRight", "wait 1", "tap ArrowRight", "wait 1", "tap " + B + "Wardrobe/Door", "tap " + B + "Chest/Door", "wait 1");
        // Open, the wardrobe door is squashed to 0.05 high, the rod is raised and the drawer
        // pulled to z -0.8; the closed values are checked below.
        Assert.Equal(0.05f, s.Find(B + "Wardrobe/WardrobeDoor").transform.localScale.y, 3);
        Assert.Equal(0.573f, s.Find(B + "Wardrobe/WardrobeRod").transform.localPosition.y, 3);
        Assert.Equal(-0.8f, s.Find(B + "Chest/Drawer").transform.localPosition.z, 3);
        s.Run(Drag(B + "Wardrobe/Pyjamas", B + "Floor"), "tap " + B + "Wardrobe/Door", "tap " + B + "Chest/Door", "wait 1");
        Assert.False(s.Get<InteractableStorable>(B + "Wardrobe/Pyjamas").IsStored);
        Assert.Equal(1f, s.Find(B + "Wardrobe/WardrobeDoor").transform.localScale.y, 3);
        Assert.Equal(-0.3f, s.Find(B + "Chest/Drawer").transform.localPosition.z, 3);
    }

    [Fact]
    public void StackHandsOutItsLastMemberTakesItBackOnTopUnlessFullOrShut()
    {
        const string stack = C + "PlateStack/";
        // After this drag with the door still shut, the group holds two members.
        Session s = Room(2).Run("drag " + stack + "DragAndDropFromCluster " + Floor);
        Transform group = s.Find(stack + "ClusterGroup").transform;
        Assert.Equal(2, group.childCount);
        // With the door open, Plate3 is refused while the stack holds two; the hand-out then gives
        // Plate2, which now sits directly in the kitchen, leaving Plate1 alone.
        s.Run("tap " + C + "Door", Drag(C + "Plate3", stack + "ReceiverCluster"), "drag " + stack + "DragAndDropFromCluster " + Floor);
        Assert.False(s.Get<InteractableCluster>(C + "Plate3").IsInCluster);
        Assert.False(s.Get<InteractableCluster>(K + "Plate2").IsInCluster);
        Assert.Equal("Plate1", group.GetChild(0).name);
        Assert.Equal(1, group.childCount);
        s.Run(Drag(C + "Plate3", stack + "ReceiverCluster"), "wait 1");
        Assert.Equal("Plate3", group.GetChild(1).name);
        // With room again, Plate3 becomes the second child, 0.1 along x from the first.
        Near(new Vector3(0.1f, 0f, 0f), group.GetChild(1).localPosition);
    }

    [Fact]
    public void BinOpensForDisposablesSmokesThemAndBringsThemBack()
    {
        Session s = Room(2);
        Interactable banana = s.Get<Interactable>(K + "Banana");
        Transform lid = s.Find(K + "Bin/BinTopView").transform;
        Hold(s, K + "Banana", K + "Bin", 2f, 1.5f);
        // Mid-hold over the bin, the lid is raised to (0, 0.25, 0.35).
        Near(new Vector3(0f, 0.25f, 0.35f), lid.localPosition);
        Settle();
        Assert.True(s.Printed("[sound] OnSmoke") && s.Get<ParticleSystem>("SmokeParticles").isPlaying);
        // The ladle is not taken: the banana is already back, the lid is shut at (0, 0.1, 0) and
        // there is no second smoke.
        s.Run("wait 1", Drag(K + "Ladle", K + "Bin"));
        Near(banana.DragAndDrop.GetInitialPosition(), banana.transform.position);
        Near(new Vector3(0f, 0.1f, 0f), lid.localPosition);
        Assert.Equal(1, Count(s, "[sound] OnSmoke"));
        // A plate handed out of the stack and binned also smokes, and it returns to the cluster.
        s.Run("tap " + C + "Door", "drag " + C + "PlateStack/DragAndDropFromCluster " + Floor, Drag(K + "Plate2", K + "Bin"), "wait 1");
        Assert.Equal(2, Count(s, "[sound] OnSmoke"));
        Assert.True(s.Get<InteractableCluster>(C + "PlateStack/ClusterGroup/Plate2").IsInCluster);
    }

    [Fact]
    public void TablePushesAwayTypesItDoesNotAllow()
    {
        Session s = Room(2).Run(Drag(K + "Broccoli", K + "Table/TableTop"), "wait 0.05");
        // 0.05 s after the drop, the broccoli is pushed sideways faster than 1 unit per second,
        // while the banana stays still.
        Assert.True(s.Get<Rigidbody>(K + "Broccoli").velocity.x > 1f);
        s.Run(Drag(K + "Banana", K + "Table/TableTop"), "wait 0.05");
        Assert.Equal(0f, s.Get<Rigidbody>(K + "Banana").velocity.x, 1);
    }

    [Fact]
    public void ShelfHoldsOneSizeAtATimeInItsFreePlaces()
    {
        Session s = Room(2);
        ReceiverStorable shelf = s.Get<ReceiverStorable>(C + "Shelf");
        Interactable pot = s.Get<Interactable>(K + "Pot"), cup1 = s.Get<Interactable>(C + "Cup1"), cup2 = s.Get<Interactable>(C + "Cup2");
        // While the cups are stored, the shelf refuses the pot; ReleaseFromStoring sets the order
        // to -1, and a re-stored cup takes order 0.
        Assert.False(shelf.OnDragEndedOverThis(pot));
        Assert.Equal(0, pot.InteractableStorable.OrderInReceiver);
        cup1.InteractableStorable.ReleaseFromStoring();
        Assert.Equal(-1, cup1.InteractableStorable.OrderInReceiver);
        Assert.True(shelf.OnDragEndedOverThis(cup1));
        Assert.Equal(0, cup1.InteractableStorable.OrderInReceiver);
        cup1.InteractableStorable.ReleaseFromStoring();
        cup2.InteractableStorable.ReleaseFromStoring();
        // An extra-large pot is refused outright; as medium it is taken, and then keeps the cups
        // out until it is released.
        pot.InteractableStorable.Size = StorableSize.EXTRA_LARGE;
        Assert.False(shelf.OnDragEndedOverThis(pot));
        pot.InteractableStorable.Size = StorableSize.MEDIUM;
        Assert.True(shelf.OnDragEndedOverThis(pot) && !shelf.OnDragEndedOverThis(cup1));
        pot.InteractableStorable.ReleaseFromStoring();
        Assert.True(shelf.OnDragEndedOverThis(cup2));
    }

    [Fact]
    public void ChildTakesWhatFitsEachPlaceAndOnlyHatsWhenItCannotCatch()
    {
        Session s = Room(2);
        Character kid = Kid();
        CharacterReceiver head = kid.HeadReceiver.GetComponent<CharacterReceiver>(), body = kid.BodyReceiver.GetComponent<CharacterReceiver>();
        Interactable soup = s.Get<Interactable>(K + "Soup"), cap = s.Get<Interactable>(B + "Cap"), beanie = s.Get<Interactable>(B + "Beanie");
        // The head takes food, the body takes neither food nor a hat, and the left arm takes a
        // toy.
        Assert.True(head.OnDragEndedOverThis(soup));
        Assert.False(body.OnDragEndedOverThis(soup) || body.OnDragEndedOverThis(cap));
        Assert.True(kid.LeftArmReceiver.GetComponent<CharacterReceiver>().OnDragEndedOverThis(s.Get<Interactable>(B + "Teddy")));
        Assert.Equal("Teddy", kid.LeftHandInteractable.name);
        // A busy item is refused.
        beanie.SetBusy(true);
        Assert.False(head.OnDragEndedOverThis(beanie));
        // With catching off, the body refuses clothes, yet the head still takes a hat.
        kid.CanCatchInteractables = false;
        Assert.False(body.OnDragEndedOverThis(s.Get<Interactable>(B + "Wardrobe/Pyjamas")));
        Assert.True(head.OnDragEndedOverThis(cap));
        Assert.Equal("Cap", kid.HeadInteractable.name);
    }

    [Fact]
    public void EatableShowsOneViewABiteAtATimeAndRefillsOrCleans()
    {
        Session s = Room(2);
        Character kid = Kid();
        InteractableEatable soup = s.Get<InteractableEatable>(K + "Soup"), milk = s.Get<InteractableEatable>(K + "Milk");
        // The active flags of the soup's food views, in order.
        bool[] Views() => soup.FoodViews.Select(v => v.activeSelf).ToArray();
        Assert.True(soup.IsFull());
        Assert.Equal(new[] { true, false, false }, Views());
        // The soup is marked as dragging before the call, as it would be during a real drag.
        s.Get<InteractableDragAndDrop>(K + "Soup/TouchCollider").IsDragging = true;
        soup.OnDraggingOverCharacter(kid);
        // The first bite lands between 0.95 and 1.05 seconds: no sound yet, then the next view and
        // smiling eyes.
        s.Run("wait 0.95");
        Assert.False(s.Printed("[sound] KidEating"));
        s.Run("wait 0.1");
        Assert.Equal(new[] { false, true, false }, Views());
        Assert.True(kid.CharacterPose.EyesSmile.activeSelf);
        s.Run("wait 2");
        Assert.Equal(new[] { false, false, true }, Views());
        soup.OnDraggingExitCharacter(kid);
        s.Run("wait 3");
        // Leaving the child stops the eating, so three more seconds add nothing beyond two bites.
        Assert.Equal(2, Count(s, "[sound] KidEating"));
        soup.Clean();
        Assert.False(soup.IsFull() || Views().Any(v => v));
        soup.Refill();
        Assert.True(soup.IsFull() && Views().All(v => v) && s.Printed("[sound] OnFoodRefill"));
        // A full milk refills silently; only after Clean does Refill play the liquid sound.
        milk.Refill();
        Assert.False(s.Printed("[sound] OnLiquidRefill"));
        milk.Clean();
        milk.Refill();
        Assert.True(s.Printed("[sound] OnLiquidRefill"));
    }

    [Fact]
    public void WearableTakesEachBodyPartsPlaceAndTheRightHandMirrors()
    {
        Session s = Room(2);
        Character kid = Kid();
        Interactable teddy = s.Get<Interactable>(B + "Teddy"), beanie = s.Get<Interactable>(B + "Beanie"), pyjamas = s.Get<Interactable>(B + "Wardrobe/Pyjamas");
        foreach (CharacterBodyPart hand in new[] { CharacterBodyPart.LEFTARM, CharacterBodyPart.RIGHTARM })
        {
            // x is +1 for the left hand and -1 for the right, mirroring the position, the y turn
            // (30 or 330 degrees) and the z tilt; e.g. the right hand gives (-0.1, 0, -0.1) and
            // Euler (0, 330, 20).
            float x = hand == CharacterBodyPart.LEFTARM ? 1f : -1f;
            kid.OnDragInteractable(teddy, hand);
            Assert.Equal(x > 0f ? kid.LeftHandPivot : kid.RightHandPivot, teddy.transform.parent);
            Near(new Vector3(0.1f * x, 0f, -0.1f), teddy.transform.localPosition);
            // Unity's Quaternion == compares within a small tolerance, so the rotation need not
            // match bit for bit.
            Assert.True(Quaternion.Euler(0f, x > 0f ? 30f : 330f, -20f * x) == teddy.View.transform.localRotation);
            Near(new Vector3(0.6f, 0.6f, 0.6f), teddy.View.transform.localScale);
            // Released so the next hand starts with a free teddy.
            teddy.InteractableWearable.ReleaseFromWearing();
        }
        // The beanie sits 0.1 below the head pivot and hides the top hair; the pyjamas sit at (0,
        // -0.2, -0.05) under the body pivot.
        kid.OnDragInteractable(beanie, CharacterBodyPart.HEAD);
        Assert.Equal(kid.HeadPivot, beanie.transform.parent);
        Near(new Vector3(0f, -0.1f, 0f), beanie.transform.localPosition);
        Assert.False(kid.CharacterPose.TopHair.activeSelf);
        kid.OnDragInteractable(pyjamas, CharacterBodyPart.BODY);
        Assert.Equal(kid.BodyPivot, pyjamas.transform.parent);
        Near(new Vector3(0f, -0.2f, -0.05f), pyjamas.transform.localPosition);
    }
}
