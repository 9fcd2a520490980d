/*
 * Drives the playground room through scripted game sessions and checks how the rides, balloon
 * dispenser, robot, wand, windmill and gachapon respond. Each test starts from Playground, then
 * issues tap, drag and wait commands through Session.Run. It asserts on scene transforms, on
 * printed sound and touch lines, and on private fields read with SceneKit.Get. Sit and Off wrap
 * the usual pattern of dropping a child onto a ride's seat and then dragging it off again. Sit
 * checks the capture itself, so a drop that fails stops the test at that point.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlaygroundSceneTests
{
    /// <summary>
    /// Floor is the drop target for putting things down in the room; Wand is the wand's path under
    /// RoomView, used as a prefix for its TouchCollider.
    /// </summary>
    const string Floor = "Rooms/Playground/Floor", Wand = "Rooms/Playground/RoomView/Wand";

    // After the introduction, in the playground: kids[0] stands at room-local (2.73, 0.45), kids[1] at (-1.12, -1.56).
    static Session Playground(out Interactable[] kids)
    {
        // The waits let the title and introduction finish before the arrow moves into room 1,
        // which the next line reads the children from.
        Session game = Play.Game().Run("wait 2", "tap PlayButton", "wait 14", "tap ArrowRight", "wait 1");
        // The kids keep the order of room 1's RoomCharacters list, so the indices match the
        // positions in the comment above.
        kids = SceneController.instance.GetRoom(1).RoomCharacters.Select(c => c.GetComponent<Interactable>()).ToArray();
        return game;
    }

    /// <summary>
    /// A scene path in the form Session commands accept as a tap or drag target.
    /// </summary>
    static string P(Component c) => Session.PathOf(c.transform);

    // The ride's seat: its TouchDetector, over where the child sits.
    static string Seat(Session game, string ride) => P(game.Get<CaptureCharacter>(ride).TouchDetector);

    static void Sit(Session game, Interactable kid, string ride)
    {
        // The drag takes 1 s and the 0.3 s wait lets the drop settle; the assert then fails at
        // once if the child was not captured, so no later check runs against a child standing
        // beside the ride.
        game.Run("drag " + P(kid.TouchCollider) + " " + Seat(game, ride) + " 1", "wait 0.3");
        Assert.True(kid.InteractableCharacter.IsCaptured);
    }

    /// <summary>
    /// The child is freed by dragging the seat, not the child, to the floor; the 1.5 s wait gives
    /// the release time to finish before the caller asserts.
    /// </summary>
    static void Off(Session game, string ride) => game.Run("drag " + Seat(game, ride) + " " + Floor + " 1.5", "wait 1.5");

    /// <summary>
    /// Finds the part at any depth under the child and reads only its own active flag, not whether
    /// its parents are active.
    /// </summary>
    static bool Shown(Interactable kid, string part) => SceneKit.FindDeep(kid.transform, part).gameObject.activeSelf;

    /// <summary>
    /// Reads the dispenser's private actualBalloons counter.
    /// </summary>
    static int Count(Session game) => (int)SceneKit.Get(game.Get<BalloonReceiver>("BalloonDispenser"), "actualBalloons");

    /// <summary>
    /// Reads the windmill's private speed field.
    /// </summary>
    static float Speed(Session game) => (float)SceneKit.Get(game.Get<Windmill>("Windmill"), "speed");

    [Fact]
    public void AChildDroppedOnAFreeRideSitsThereUntilTheSeatIsDragged()
    {
        Session game = Playground(out Interactable[] kids);
        Transform anchor = game.Get<CaptureCharacter>("Swing").ParentAnchorWhenCaptured;
        Sit(game, kids[1], "Swing");
        Assert.Same(anchor, kids[1].transform.parent);
        Assert.Equal("SitDown", kids[1].View.GetComponent<Animator>().currentState);
        Assert.True(Shown(kids[1], "EyesNormal") && !Shown(kids[1], "Mouth"));
        // Once seated, the child's collider no longer answers touches, as the printed "nothing at"
        // line shows.
        game.Run("tap " + P(kids[1].TouchCollider));
        Assert.True(game.Printed("[touch] nothing at " + P(kids[1].TouchCollider)));

        // The swing is taken, so neither a second child nor the wand dropped on its seat is
        // accepted; both stay with their own parents, and kids[1] keeps the anchor.
        game.Run("drag " + P(kids[0].TouchCollider) + " " + Seat(game, "Swing") + " 1", "drag " + Wand + "/TouchCollider " + Seat(game, "Swing") + " 1", "wait 1");
        Assert.Equal("Playground", kids[0].transform.parent.name);
        Assert.Equal("RoomView", game.Find(Wand).transform.parent.name);
        Assert.Same(anchor, kids[1].transform.parent);

        Off(game, "Swing");
        Assert.False(kids[1].InteractableCharacter.IsCaptured);
        Assert.Equal("Playground", kids[1].transform.parent.name);
        // After release the child is back on the floor, at world height 0 within two decimals.
        Assert.Equal(0f, kids[1].transform.position.y, 2);
    }

    [Fact]
    public void TheSwingRockerSkateAndTrainMoveWithTheChildOnThem()
    {
        Session game = Playground(out Interactable[] kids);
        Transform seat = game.Find("SwingSeat").transform;
        Sit(game, kids[1], "Swing");
        // Tapping the occupied seat starts the swing: half a second later its x angle reads 320,
        // which is -40 degrees, and the child smiles with a KidHappy sound.
        game.Run("tap " + Seat(game, "Swing"), "wait 0.5");
        Assert.True(game.Printed("[sound] KidHappy") && Shown(kids[1], "EyesSmile") && Shown(kids[1], "Mouth"));
        Assert.Equal(320f, seat.localEulerAngles.x, 0);
        // After 5.6 s more the face is back to normal and the seat is level again.
        game.Run("wait 5.6");
        Assert.True(Shown(kids[1], "EyesNormal") && !Shown(kids[1], "Mouth"));
        Assert.Equal(0f, seat.localRotation.x, 3);
        Off(game, "Swing");

        Transform rocker = game.Find("RockerView").transform;
        Sit(game, kids[0], "Rocker");
        game.Run("wait 0.5");
        // The rocker starts moving on its own once someone sits on it.
        Assert.NotEqual(0f, rocker.localEulerAngles.z, 1);
        // Each tap on the rocker's seat switches between the zebra and giraffe views.
        game.Run("tap " + Seat(game, "Rocker"));
        Assert.True(game.Shown("RockerZebra") && !game.Shown("RockerGiraffe"));
        game.Run("tap " + Seat(game, "Rocker"));
        Assert.True(game.Shown("RockerGiraffe") && !game.Shown("RockerZebra"));
        Off(game, "Rocker");
        Assert.Equal(0f, rocker.localRotation.z, 3);

        Rigidbody skate = game.Get<Rigidbody>("Skate");
        // Two passes: the first sit must start the skate moving left (-1) and turn right 0.2 s
        // later, and the second must start right and turn left, so consecutive rides alternate
        // their starting direction.
        foreach (float way in new[] { -1f, 1f })
        {
            game.Run("drag " + P(kids[1].TouchCollider) + " " + Seat(game, "Skate") + " 1", "wait 0.05");
            Assert.Equal(way, Mathf.Sign(skate.velocity.x));
            game.Run("wait 0.2");
            Assert.Equal(-way, Mathf.Sign(skate.velocity.x));
            Off(game, "Skate");
        }

        Transform engine = game.Find("TrainPathAnimator").transform, wagon = game.Find("WagonPathAnimator").transform;
        Sit(game, kids[1], "Train");
        // The engine's position is taken just after sitting. A second later the engine has moved
        // and the wagon follows about 1 unit behind. After the child leaves, the engine stays
        // where it is.
        Vector3 at = engine.position;
        game.Run("wait 1");
        Assert.True(game.Printed("[sound] OnTrainStarted"));
        Assert.NotEqual(at, engine.position);
        Assert.Equal(1f, (engine.position - wagon.position).magnitude, 1);
        Off(game, "Train");
        at = engine.position;
        game.Run("wait 1");
        Assert.Equal(at, engine.position);
    }

    [Fact]
    public void TheDispenserHandsOutItsTopBalloonAndABalloonPopsOnTheRoof()
    {
        Session game = Playground(out _);
        // Dragging the dispenser's drag area to the floor hands out Balloon7, the top one, and the
        // count falls from 7 to 6.
        game.Run("drag BalloonDispenserDragAndDrop " + Floor, "wait 0.5");
        Interactable balloon = game.Get<Interactable>("Balloon7");
        Assert.True(balloon.transform.parent.name == "Playground" && balloon.View.activeSelf);
        Assert.Equal(6, Count(game));
        // The next balloon's view appears only after a further 1.6 s, together with a smoke sound.
        Assert.False(game.Shown("Balloon6/View"));
        game.Run("wait 1.6");
        Assert.True(game.Shown("Balloon6/View") && game.Printed("[sound] OnSmoke"));

        // Dropping the balloon on Roof returns it to BalloonGroup with its view hidden, and the
        // count goes back up to 7.
        game.Run("drag Balloon7/TouchCollider Roof 1.5");
        Assert.Equal("BalloonGroup", balloon.transform.parent.name);
        Assert.False(balloon.View.activeSelf);
        Assert.Equal(7, Count(game));

        // Every balloon handed out: one popping back is the new top, shown again.
        for (int i = 0; i < 7; i++)
        {
            // The 1.6 s between drags matches the delay checked above before the next balloon
            // becomes available.
            game.Run("drag BalloonDispenserDragAndDrop " + Floor, "wait 1.6");
        }
        game.Run("wait 0.5", "drag Balloon7/TouchCollider Roof 1.5", "wait 2.5");
        Assert.True(Count(game) == 1 && balloon.View.activeSelf);
    }

    [Fact]
    public void TheRobotWalksOffOnceItRestsOnTheFloorButNotOnItsShelf()
    {
        Session game = Playground(out _);
        Interactable robot = game.Get<Interactable>("Robot");
        // Once dropped on the floor, the robot announces itself and is busy and kinematic for a
        // while.
        game.Run("drag Robot/TouchCollider " + Floor, "wait 1");
        Vector3 rest = robot.transform.position;
        Vector3 facing = game.Find("RobotView").transform.forward;
        Assert.True(game.Printed("[sound] OnRobotEnabled") && robot.GetBusy() && robot.Rigidbody.isKinematic);
        game.Run("wait 2");
        // After 2 s it has moved 1 to 2.1 units and turned more than 5 degrees, and it is no
        // longer busy or kinematic.
        Assert.InRange((robot.transform.position - rest).magnitude, 1f, 2.1f);
        Assert.True(Vector3.Angle(facing, game.Find("RobotView").transform.forward) > 5f);
        Assert.False(robot.GetBusy() || robot.Rigidbody.isKinematic);

        // On its shelf place it is stored and does not start again: the enable sound is still
        // printed exactly once.
        game.Run("drag Robot/TouchCollider RobotShelf/RobotPlace 1.5", "wait 3");
        Assert.True(robot.InteractableStorable.IsStored);
        Assert.Single(game.Lines.Where(l => l == "[sound] OnRobotEnabled"));
    }

    [Fact]
    public void TheWandSparklesWhileHeldTheWindmillSpinsAndTheGachaponGivesABall()
    {
        Session game = Playground(out _);
        // Input.Drag and Host.Run are used directly, so the sparkles can be checked 0.3 s into a
        // 0.5 s drag, while the wand is still held.
        Input.Drag(game.Find(Wand + "/TouchCollider"), game.Find(Floor), 0.5f);
        Host.Run(0.3f);
        Assert.True(game.Shown("Sparkles") && game.Printed("[sound] OnMagicWandTouched"));
        game.Run("wait 1");
        Assert.False(game.Shown("Sparkles"));

        // Each tap raises the windmill's speed. After nine taps it must lie between 35 and 40, and
        // 3 s later it has dropped below 1.
        game.Run("tap Windmill");
        float one = Speed(game);
        game.Run("tap Windmill");
        Assert.True(Speed(game) > one);
        game.Run(Enumerable.Repeat("tap Windmill", 7).ToArray());
        Assert.InRange(Speed(game), 35f, 40f);
        game.Run("wait 3");
        Assert.True(Speed(game) < 1f);

        game.Run("tap Gachapon/TouchDetector");
        // A tap squashes the gachapon view and releases ball 1 with gravity; a second tap a second
        // later hides ball 1 and brings out ball 2.
        Assert.True(game.Find("GachaponView").transform.localScale.y < 1f && game.Shown("GachaponBall1") && game.Get<Rigidbody>("GachaponBall1").useGravity);
        game.Run("wait 1", "tap Gachapon/TouchDetector", "wait 0.5");
        Assert.True(!game.Shown("GachaponBall1") && game.Shown("GachaponBall2") && game.Printed("[sound] OnSmoke"));
    }

    // CaptureCharacter: the ride's pose and face (turned as its RotationAnchor), the detectors, the parent; release undoes them.
    [Fact]
    public void CaptureSetsPoseDetectorsAndParentAndReleaseUndoesThem()
    {
        Session game = Playground(out Interactable[] kids);
        CaptureCharacter rocker = game.Get<CaptureCharacter>("Rocker");
        Character kid = kids[0].InteractableCharacter;
        // The rocker's seat detector is off while the ride is empty and turns on only when a child
        // is captured.
        Assert.False(rocker.TouchDetector.enabled);
        Sit(game, kids[0], "Rocker");
        Assert.True(rocker.IsSomeoneCaptured && rocker.TouchDetector.enabled && kids[0].Rigidbody.isKinematic);
        // While seated, the child's colliders, touch detectors, catching and pose changes are all
        // checked off; the release must turn every one of them back on.
        Assert.False(kids[0].TouchCollider.enabled || kids[0].BetweenInteractablesCollider.enabled || kid.CanCatchInteractables);
        Assert.False(kid.HeadTouchDetector.enabled || kid.BodyTouchDetector.enabled || kid.CharacterPose.AllowPoseChange);
        Assert.True(Shown(kids[0], "EyesSmile") && Shown(kids[0], "Mouth"));
        Assert.Equal(330f, kids[0].View.transform.localEulerAngles.y, 1);

        Off(game, "Rocker");
        Assert.False(rocker.IsSomeoneCaptured || rocker.TouchDetector.enabled || kid.IsCaptured);
        Assert.True(kids[0].TouchCollider.enabled && kids[0].BetweenInteractablesCollider.enabled && kid.CanCatchInteractables);
        Assert.Equal("Idle", kids[0].View.GetComponent<Animator>().currentState);
        Assert.True(Shown(kids[0], "EyesNormal") && !Shown(kids[0], "Mouth"));
        // The release resets the view rotation and parents the child to room 1, the same room
        // Playground took the kids from.
        Assert.Equal(Quaternion.identity, kids[0].View.transform.localRotation);
        Assert.Same(SceneController.instance.GetRoom(1).transform, kids[0].transform.parent);
    }

    // Seven parked, one handed out per drag (the area is back after 2 s), none once empty; a popped one comes back.
    [Fact]
    public void TheDispenserCountsItsBalloonsDownToEmptyAndUpAgain()
    {
        Session game = Playground(out _);
        Transform group = game.Get<BalloonReceiver>("BalloonDispenser").BalloonGroup;
        // left counts 6 down to 0; after each drag both the private counter and BalloonGroup's
        // child count must equal it, so the two stay in step.
        for (int left = 6; left >= 0; left--)
        {
            game.Run("drag BalloonDispenserDragAndDrop " + Floor, "wait 2");
            Assert.Equal(left, Count(game));
            Assert.Equal(left, group.childCount);
        }
        // An eighth drag on the empty dispenser gives nothing out.
        game.Run("drag BalloonDispenserDragAndDrop " + Floor, "wait 2");
        Assert.Equal(0, group.childCount);
        // A balloon popped on the roof becomes the group's only child, and the count is 1.
        game.Run("drag Balloon1/TouchCollider Roof 1.5");
        Assert.Equal(1, Count(game));
        Assert.Equal("Balloon1", group.GetChild(0).name);
    }

    // The balls come out in child order and wrap round; only the last one is out; taps during the squash are ignored.
    [Fact]
    public void TheGachaponGivesItsBallsInOrderOneAtATime()
    {
        Session game = Playground(out _);
        Transform balls = game.Find("GachaponBallsGroup").transform;
        // Indices of the balls that are currently active, that is, out of the machine.
        int[] Out() => Enumerable.Range(0, balls.childCount).Where(i => balls.GetChild(i).gameObject.activeSelf).ToArray();
        Assert.Empty(Out());
        // After index 3 the next ball is index 0 again, so four balls come out before the order
        // wraps round.
        foreach (int ball in new[] { 0, 1, 2, 3, 0 })
        {
            game.Run("tap Gachapon/TouchDetector", "wait 0.8");
            Assert.Equal(new[] { ball }, Out());
        }
        // Two taps with no wait between them: the second lands during the squash and is ignored,
        // so only ball 1, the one after the loop's last ball 0, is out.
        game.Run("tap Gachapon/TouchDetector", "tap Gachapon/TouchDetector");
        Assert.Equal(new[] { 1 }, Out());
    }
}
