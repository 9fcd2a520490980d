using System.Linq;
using UnityEngine;
using Xunit;

public class DragSceneTests
{
    const string K = "Rooms/Kitchen/", B = "Rooms/Bedroom/", Cup = K + "Cupboard/", T = "/TouchCollider";

    static Session Room(int arrows)
    {
        Session s = Play.Game().Run("wait 2", "tap PlayButton", "wait 14");
        for (int i = 0; i < arrows; i++)
        {
            s.Run("tap ArrowRight", "wait 1");
        }
        return s;
    }

    // The child the introduction leaves in the kitchen (picked at random).
    static Character Kid()
    {
        return SceneController.instance.GetRoom(2).RoomCharacters[0];
    }

    static string Head()
    {
        return K + Kid().name + "/HeadReceiver";
    }

    // Neil pulled out of the dock in front of the wardrobe.
    static Session Bedroom()
    {
        return Room(4).Run("tap DockButton", "wait 1", "drag NeilButton/TouchDetector " + B + "Wardrobe/Door", "wait 2");
    }

    static void Settle()
    {
        while (Input.Busy)
        {
            Host.Step();
        }
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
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
        Input.Drag(s.Find(K + "Ladle" + T), s.Find(K + "Floor"), 1f);
        Host.Run(0.5f);
        Vector3 p = ladle.transform.position;
        Assert.True(ladle.DragAndDrop.IsDragging);
        Assert.Equal(31, ladle.View.layer);
        Assert.Equal(1.3f, ladle.View.transform.localScale.x, 3);
        Assert.InRange(p.x, 19f - 4.5f, 19f + 4.5f);
        Assert.InRange(p.y, 0.7f, 3.6f);
        Settle();
        s.Run("wait 2");
        Assert.Equal(0, ladle.View.layer);
        Assert.Equal(1f, ladle.View.transform.localScale.x, 3);
        Assert.Equal(0f, ladle.transform.position.y, 2);
        Assert.True(Vector3.Distance(ladle.transform.position, ladle.DragAndDrop.GetInitialPosition()) > 2f);
        s.Run("drag " + K + "Milk" + T + " " + K + "Floor", "wait 1");
        Near(milk.DragAndDrop.GetInitialPosition(), milk.transform.position);
    }

    [Fact]
    public void QuickTapDoesNotThrowAndLeavingPlayEndsTheDrag()
    {
        Session s = Room(2).Run("drag " + K + "Broccoli" + T + " " + K + "Floor 0.05");
        Rigidbody body = s.Get<Rigidbody>(K + "Broccoli");
        Assert.Equal(0f, body.velocity.x);
        Assert.Equal(0f, body.velocity.z);
        Interactable soup = s.Get<Interactable>(K + "Soup");
        Input.Drag(s.Find(K + "Soup" + T), s.Find(K + "Floor"), 2f);
        Host.Run(0.5f);
        Assert.True(soup.DragAndDrop.IsDragging);
        s.Run("key back");
        Assert.Equal(GameState.GameTitle, GameManager.instance.gameState);
        Assert.False(soup.DragAndDrop.IsDragging);
        Assert.True(soup.Rigidbody.useGravity);
    }

    [Fact]
    public void DressingPutsHatsToysAndClothesOnAndTakesThemOff()
    {
        Session s = Bedroom();
        Character neil = s.Get<Character>("Neil");
        GameObject hair = s.Find("Neil/View/NeilHead/TopHair");
        s.Run("drag " + B + "Cap" + T + " Neil/HeadReceiver");
        Assert.Equal("Cap", neil.HeadInteractable.name);
        Assert.Equal(neil.HeadPivot, neil.HeadInteractable.transform.parent);
        s.Run("drag " + B + "Beanie" + T + " Neil/HeadReceiver", "wait 1");
        Assert.Equal("Beanie", neil.HeadInteractable.name);
        Assert.False(s.Get<InteractableWearable>(B + "Cap").IsWeared);
        Assert.False(hair.activeSelf);
        s.Run("drag " + B + "Teddy" + T + " Neil/RightArmReceiver");
        Assert.Equal("Teddy", neil.RightHandInteractable.name);
        Assert.Equal(-0.1f, neil.RightHandInteractable.transform.localPosition.x, 3);
        s.Run("tap " + B + "Wardrobe/Door", "drag " + B + "Wardrobe/Pyjamas" + T + " " + B + "Floor", "drag " + B + "Wardrobe/Pyjamas" + T + " Neil/BodyReceiver");
        Assert.Equal("Pyjamas", neil.BodyInteractable.name);
        s.Run("drag Neil/HeadTouchDetector " + B + "Floor");
        Assert.Null(neil.HeadInteractable);
        Assert.False(s.Get<InteractableWearable>(B + "Beanie").IsWeared);
        Assert.True(hair.activeSelf);
    }

    [Fact]
    public void FeedingEatsBiteByBiteStopsWhenTakenAwayAndRefillsADisposable()
    {
        Session s = Room(2);
        Character kid = Kid();
        Input.Drag(s.Find(K + "Soup" + T), s.Find(Head()), 6f);
        while (!s.Printed("[sound] KidEating"))
        {
            Host.Step();
        }
        Assert.True(kid.CharacterPose.Mouth.activeSelf);
        Settle();
        int bites = Count(s, "[sound] KidEating");
        Assert.InRange(bites, 2, 3);
        Assert.False(s.Shown(K + "Soup/View/FoodView1"));
        s.Run("wait 3");
        Assert.Equal(bites, Count(s, "[sound] KidEating"));

        s.Run("drag " + K + "Milk" + T + " " + Head() + " 3");
        Assert.True(s.Printed("[sound] KidDrinking"));

        Input.Drag(s.Find(K + "Broccoli" + T), s.Find(Head()), 2f);
        Host.Run(1.5f);
        Assert.True(kid.CharacterPose.EyesSurprise.activeSelf);
        Settle();
        Assert.True(kid.CharacterPose.EyesNormal.activeSelf);
        Assert.Equal(bites, Count(s, "[sound] KidEating"));

        Interactable banana = s.Get<Interactable>(K + "Banana");
        s.Run("drag " + K + "Banana" + T + " " + Head() + " 8", "wait 2");
        Assert.Equal(bites + 3, Count(s, "[sound] KidEating"));
        Assert.False(banana.DragAndDrop.IsDragging);
        Near(banana.DragAndDrop.GetInitialPosition(), banana.transform.position);
        Assert.All(banana.InteractableEatable.FoodViews, v => Assert.True(v.activeSelf));
    }

    [Fact]
    public void StoringFillsFreePlacesOfOneSizeBehindDoorsThatOpenOnATap()
    {
        Session s = Room(2);
        InteractableStorable cup1 = s.Get<InteractableStorable>(Cup + "Cup1"), pot = s.Get<InteractableStorable>(K + "Pot");
        s.Run("drag " + Cup + "Cup1" + T + " " + K + "Floor");
        Assert.True(cup1.IsStored);
        s.Run("tap " + Cup + "Door", "drag " + K + "Pot" + T + " " + Cup + "Shelf");
        Assert.True(s.Get<Door>(Cup + "Door").GetIfDoorOpen());
        Assert.False(pot.IsStored);
        s.Run("drag " + Cup + "Cup1" + T + " " + K + "Floor", "drag " + Cup + "Cup2" + T + " " + K + "Floor");
        Assert.False(cup1.IsStored);
        s.Run("drag " + K + "Pot" + T + " " + Cup + "Shelf", "wait 1", "drag " + Cup + "Cup1" + T + " " + Cup + "Shelf");
        Assert.True(pot.IsStored);
        Near(s.Find(Cup + "MediumPlace1").transform.position, pot.transform.position);
        Assert.False(cup1.IsStored);
        s.Run("tap " + Cup + "Door", "drag " + K + "Pot" + T + " " + K + "Floor");
        Assert.False(s.Shown(Cup + "Shelf"));
        Assert.True(pot.IsStored);

        s.Run("tap ArrowRight", "wait 1", "tap ArrowRight", "wait 1", "tap " + B + "Wardrobe/Door", "tap " + B + "Chest/Door", "wait 1");
        Assert.Equal(0.05f, s.Find(B + "Wardrobe/WardrobeDoor").transform.localScale.y, 3);
        Assert.Equal(0.573f, s.Find(B + "Wardrobe/WardrobeRod").transform.localPosition.y, 3);
        Assert.Equal(-0.8f, s.Find(B + "Chest/Drawer").transform.localPosition.z, 3);
        s.Run("drag " + B + "Wardrobe/Pyjamas" + T + " " + B + "Floor");
        Assert.False(s.Get<InteractableStorable>(B + "Wardrobe/Pyjamas").IsStored);
        s.Run("tap " + B + "Wardrobe/Door", "tap " + B + "Chest/Door", "wait 1");
        Assert.Equal(1f, s.Find(B + "Wardrobe/WardrobeDoor").transform.localScale.y, 3);
        Assert.Equal(-0.3f, s.Find(B + "Chest/Drawer").transform.localPosition.z, 3);
    }

    [Fact]
    public void StackHandsOutItsLastMemberTakesItBackOnTopUnlessFullOrShut()
    {
        Session s = Room(2);
        Transform group = s.Find(Cup + "PlateStack/ClusterGroup").transform;
        s.Run("drag " + Cup + "PlateStack/DragAndDropFromCluster " + K + "Floor");
        Assert.Equal(2, group.childCount);
        s.Run("tap " + Cup + "Door", "drag " + Cup + "Plate3" + T + " " + Cup + "PlateStack/ReceiverCluster");
        Assert.False(s.Get<InteractableCluster>(Cup + "Plate3").IsInCluster);
        s.Run("drag " + Cup + "PlateStack/DragAndDropFromCluster " + K + "Floor");
        Assert.Equal("Plate1", group.GetChild(0).name);
        Assert.Equal(1, group.childCount);
        Assert.False(s.Get<InteractableCluster>(K + "Plate2").IsInCluster);
        s.Run("drag " + Cup + "Plate3" + T + " " + Cup + "PlateStack/ReceiverCluster", "wait 1");
        Assert.Equal("Plate3", group.GetChild(1).name);
        Near(new Vector3(0.1f, 0f, 0f), group.GetChild(1).localPosition);
    }

    [Fact]
    public void BinOpensForDisposablesSmokesThemAndBringsThemBack()
    {
        Session s = Room(2);
        Interactable banana = s.Get<Interactable>(K + "Banana");
        Transform lid = s.Find(K + "Bin/BinTopView").transform;
        Input.Drag(s.Find(K + "Banana" + T), s.Find(K + "Bin"), 2f);
        Host.Run(1.5f);
        Near(new Vector3(0f, 0.25f, 0.35f), lid.localPosition);
        Settle();
        Assert.True(s.Printed("[sound] OnSmoke"));
        Assert.True(s.Get<ParticleSystem>("SmokeParticles").isPlaying);
        s.Run("wait 1");
        Near(banana.DragAndDrop.GetInitialPosition(), banana.transform.position);
        Near(new Vector3(0f, 0.1f, 0f), lid.localPosition);
        s.Run("drag " + K + "Ladle" + T + " " + K + "Bin");
        Assert.Equal(1, Count(s, "[sound] OnSmoke"));
        s.Run("tap " + Cup + "Door", "drag " + Cup + "PlateStack/DragAndDropFromCluster " + K + "Floor", "drag " + K + "Plate2" + T + " " + K + "Bin", "wait 1");
        Assert.Equal(2, Count(s, "[sound] OnSmoke"));
        Assert.True(s.Get<InteractableCluster>(Cup + "PlateStack/ClusterGroup/Plate2").IsInCluster);
    }

    [Fact]
    public void TablePushesAwayTypesItDoesNotAllow()
    {
        Session s = Room(2).Run("drag " + K + "Broccoli" + T + " " + K + "Table/TableTop", "wait 0.05");
        Vector3 pushed = s.Get<Rigidbody>(K + "Broccoli").velocity;
        s.Run("drag " + K + "Banana" + T + " " + K + "Table/TableTop", "wait 0.05");
        Vector3 left = s.Get<Rigidbody>(K + "Banana").velocity;
        Assert.True(pushed.x > 1f);
        Assert.Equal(0f, left.x, 1);
        Assert.Equal(0f, left.z, 1);
    }
}
