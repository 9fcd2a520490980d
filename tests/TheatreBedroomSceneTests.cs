/*
 * Drives the theatre room (three arrows right of the start) and the bedroom (four) through
 * scripted sessions and checks curtains, lights, instruments, music, bed, plush toys and
 * decorations. Room reaches the room and can optionally put the character Neil at a target, so
 * that held objects and hand detectors are available. Assertions read transforms and active flags,
 * count the sound lines the session has printed, and read private SceneController fields through
 * SceneKit.Get. Mark creates empty GameObjects at computed world positions to serve as drag
 * targets. Round cuts values to four decimals so that the lighting arrays can be compared exactly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TheatreBedroomSceneTests
{
    /// <summary>
    /// n is the number of ArrowRight taps after the introduction, each followed by 1 s; with
    /// kidTarget null, the session is returned without Neil.
    /// </summary>
    static Session Room(int n, string kidTarget = null)
    {
        Session s = Play.Game().Run("wait 2", "tap PlayButton", "wait 14");
        for (int i = 0; i < n; i++)
        {
            s.Run("tap ArrowRight", "wait 1");
        }
        // Neil, pulled out of the dock towards kidTarget, lands at the back of the room.
        return kidTarget == null ? s : s.Run("tap DockButton", "wait 1", "drag NeilButton/TouchDetector " + kidTarget, "wait 1", "tap DockButton", "wait 1");
    }

    /// <summary>
    /// Counts the exact "[sound] clip" lines printed so far in the session, so repeated sounds are
    /// caught.
    /// </summary>
    static int Count(Session s, string clip) => s.Lines.Count(l => l == "[sound] " + clip);

    /// <summary>
    /// The SceneController's private background music source.
    /// </summary>
    static AudioSource Music => (AudioSource)SceneKit.Get(SceneController.instance, "backgroundMusic");

    /// <summary>
    /// The theatre's private instrument loop sources, one per instrument in the order Loops reports
    /// them.
    /// </summary>
    static AudioSource[] Sources => (AudioSource[])SceneKit.Get(SceneController.instance, "theatreInstrumentsSources");

    // Each instrument loop's volume, -1 when it does not play.
    static float[] Loops() => Sources.Select(l => l.isPlaying ? l.volume : -1f).ToArray();

    static Transform T(Session s, string path) => s.Find(path).transform;

    /// <summary>
    /// DeltaAngle from 0 maps an euler angle into -180..180, so 340 reads as -20 and tests can
    /// compare signed angles.
    /// </summary>
    static float Angle(Session s, string path, int axis) => Mathf.DeltaAngle(0f, T(s, path).localEulerAngles[axis]);

    /// <summary>
    /// The active flags of name1, name2 and name3, in that order.
    /// </summary>
    static bool[] Shown(Session s, string name) => new[] { 1, 2, 3 }.Select(i => s.Find(name + i).activeSelf).ToArray();

    /// <summary>
    /// True when two positions are within 0.001 units of each other.
    /// </summary>
    static bool Near(Vector3 expected, Vector3 actual) => Vector3.Distance(expected, actual) < 0.001f;

    /// <summary>
    /// Rounds to four decimals; for example, 0.09799999 becomes 0.098, so float arrays compare with
    /// Assert.Equal without a tolerance.
    /// </summary>
    static float[] Round(params float[] values) => values.Select(v => Mathf.Round(v * 10000f) / 10000f).ToArray();

    /// <summary>
    /// A static counter that is never reset, so every mark name in the process is unique.
    /// </summary>
    static int marks;

    static string Mark(Vector3 world)
    {
        // The prefix increment names the first mark TheatreBedroomMark1.
        GameObject mark = new GameObject("TheatreBedroomMark" + ++marks);
        mark.transform.position = world;
        return mark.name;
    }

    // The room light, the light behind the curtains, the sunbeam's alpha and the glow's alpha.
    static float[] Lights(Session s) => Round(s.Get<RoomController>("Rooms/Bedroom").RoomLightIntensity, s.Get<Light>("LightBehindCurtains").intensity,
        s.Get<ParticleSystem>("Sunbeam").startColor.a, s.Get<MeshRenderer>("Glow").sharedMaterial.GetColor("_TintColor").a);

    [Fact]
    public void TheStageClosesAndOpensOnTapsSwaysOnlyWhileOpenAndTheCloudWobbles()
    {
        Session s = Room(3);
        Transform left = T(s, "LeftCurtain"), spot = T(s, "SpotLightLeft"), ceiling = T(s, "StageCeiling");
        // Two quick taps followed by 0.8 s leave the left curtain at -45 degrees and unscaled, and
        // then neither the spotlight nor the ceiling moves.
        s.Run("tap Theatre/TouchDetector", "tap Theatre/TouchDetector", "wait 0.8");
        Assert.Equal(-45f, Angle(s, "LeftCurtain", 1), 1);
        Assert.Equal(Vector3.one, left.localScale);
        Quaternion still = spot.localRotation, top = ceiling.localRotation;
        s.Run("wait 0.5");
        Assert.True(still == spot.localRotation && top == ceiling.localRotation);

        // Two more taps 0.5 s apart bring the curtain to 20 degrees and narrow it, and the
        // spotlight and ceiling start swaying. Across all four taps, only one smoke sound and one
        // open sound are printed.
        s.Run("tap Theatre/TouchDetector", "wait 0.5", "tap Theatre/TouchDetector", "wait 1");
        Assert.Equal(20f, Angle(s, "LeftCurtain", 1), 1);
        Assert.True(Near(new Vector3(0.85f, 1f, 0.1f), left.localScale));
        Assert.Equal(new[] { 1, 1 }, new[] { Count(s, "OnSmoke"), Count(s, "OnTheatreOpen") });
        Assert.True(still != spot.localRotation && top != ceiling.localRotation);

        // A tap tilts the cloud 12 to 15 degrees within 0.2 s. A second tap during the wobble adds
        // no sound, and the cloud is level 2.4 s after the first tap.
        s.Run("tap TheatreCloud/TouchDetector", "wait 0.2");
        Assert.InRange(Angle(s, "TheatreCloud", 2), 12f, 15.01f);
        s.Run("tap TheatreCloud/TouchDetector", "wait 1.2");
        Assert.NotEqual(0f, Angle(s, "TheatreCloud", 2), 1);
        s.Run("wait 1.2");
        Assert.Equal(0f, Angle(s, "TheatreCloud", 2), 1);
        Assert.Equal(1, Count(s, "TheatreCloudTap"));
    }

    [Fact]
    public void HeldInstrumentsPlayInsteadOfTheMusicInTheTheatreAndTheRadioChangesTrack()
    {
        // Neil is placed on the stage so that he can hold instruments.
        Session s = Room(3, "Theatre/Stage");
        Vector3 rest = T(s, "RadioView").localPosition;
        string track = Music.clip.name;
        s.Run("tap Radio/TouchDetector", "wait 1.3");
        Assert.NotEqual(rest, T(s, "RadioView").localPosition);
        Assert.Equal(-60f, Angle(s, "RadioEye", 2), 1);
        // Substring(5) drops the "Music" prefix, and the next track number wraps round after 3:
        // Music1 becomes Music2, and Music3 gives 3 % 3 + 1 = 1, Music1.
        Assert.Equal("Music" + (int.Parse(track.Substring(5)) % 3 + 1), Music.clip.name);
        Assert.True(Music.isPlaying);

        s.Run("drag Drum/TouchCollider Neil/LeftArmReceiver", "wait 0.5");
        // With the drum held, its loop plays at volume 1 and the other four play silently at 0,
        // while the music pauses; paused records where it stopped.
        Assert.Equal(new[] { 1f, 0f, 0f, 0f, 0f }, Loops());
        Assert.False(Music.isPlaying);
        float paused = Music.time;
        s.Run("drag Trumpet/TouchCollider Neil/RightArmReceiver", "wait 0.5");
        Assert.Equal(new[] { 1f, 0f, 0f, 0f, 1f }, Loops());
        // All the loops must share source 0's playback time to three decimals, so they stay in
        // sync.
        Assert.All(Sources, l => Assert.Equal(Sources[0].time, l.time, 3));

        // Leaving the room stops every loop and resumes the music, about 1 s past the pause after
        // the 1 s wait; coming back restores the two loops and pauses the music again.
        s.Run("tap ArrowRight", "wait 1");
        Assert.True(Music.isPlaying);
        Assert.Equal(paused + 1f, Music.time, 1);
        Assert.All(Loops(), v => Assert.Equal(-1f, v));
        s.Run("tap ArrowLeft", "wait 1");
        Assert.Equal(new[] { 1f, 0f, 0f, 0f, 1f }, Loops());
        Assert.False(Music.isPlaying);

        paused = Music.time;
        // Dropping both hands on the radio stops the loops and resumes the music at full volume,
        // within 0.5 to 1.5 s of the pause.
        s.Run("drag Neil/LeftHandTouchDetector Radio", "drag Neil/RightHandTouchDetector Radio", "wait 0.5");
        Assert.All(Loops(), v => Assert.Equal(-1f, v));
        Assert.True(Music.isPlaying && Music.volume == 1f);
        Assert.InRange(Music.time - paused, 0.5f, 1.5f);
    }

    [Fact]
    public void AChildInBedLetsGoOfItsThingsSleepsUnderTheBedspreadAndTheBedRocks()
    {
        Session s = Room(4, "RightCurtainTouchDetector");
        Transform bed = T(s, "BedView"), book = T(s, "Book");
        // Neil holds the bunny in his left arm and the book in his right, and is then dropped into
        // the bed.
        s.Run("drag BunnyPlush/TouchCollider Neil/LeftArmReceiver", "drag Book/TouchCollider Neil/RightArmReceiver",
            "drag Neil/TouchCollider BedView/TouchDetector", "wait 1");
        // In bed Neil's view lies at 70 degrees on x; he and the bunny become children of BedView,
        // with the bunny at a fixed spot. The book is put back in the room away from the bed: more
        // than 0.7 units off in x, or beyond 0.9 in z.
        Assert.Equal(70f, Angle(s, "Neil/View", 0), 1);
        Assert.True(bed == T(s, "Neil").parent && bed == T(s, "BunnyPlush").parent);
        Assert.True(Near(new Vector3(0.3f, 0.6f, -0.1f), T(s, "BunnyPlush").localPosition));
        Assert.Same(T(s, "Rooms/Bedroom"), book.parent);
        Assert.True(Mathf.Abs(book.position.x - bed.position.x) > 0.7f || book.position.z > 0.9f);
        Assert.Equal(0.3f, T(s, "BedSpread1").localScale.z, 2);

        // Pulling the bedspread up to the decoration covers the bed fully (z scale 1) and starts
        // sleep, with one KidSleeping sound; pulling it towards the footboard shortens it and
        // wakes Neil again.
        s.Run("drag BedSpreadTouchDetector BedDecorationTouchDetector");
        Assert.Equal(1f, T(s, "BedSpread1").localScale.z, 2);
        Assert.True(s.Shown("SleepingZZZ") && s.Shown("Neil/View/NeilHead/EyesSmile") && Count(s, "KidSleeping") == 1);
        s.Run("drag BedSpreadTouchDetector Footboard");
        Assert.True(T(s, "BedSpread1").localScale.z < 0.95f);
        Assert.False(s.Shown("SleepingZZZ") || s.Shown("Neil/View/NeilHead/EyesSmile"));

        // Two taps 3 s apart leave the bed rocking with one rocking sound, and 3.5 s later it is
        // level again.
        s.Run("tap BedSpreadTouchDetector", "wait 3", "tap BedSpreadTouchDetector");
        Assert.True(Mathf.Abs(Angle(s, "BedView", 2)) > 0.1f && Count(s, "BedRocking") == 1);
        s.Run("wait 3.5");
        Assert.Equal(0f, Angle(s, "BedView", 2), 1);

        s.Run("tap BedDecorationTouchDetector");
        // One tap on the decoration switches to the second of its three views.
        Assert.Equal(new[] { false, true, false }, Shown(s, "BedDecoration"));
    }

    [Fact]
    public void DraggingTheCurtainsSetsTheRoomLightTheLightBehindTheSunbeamAndTheGlow()
    {
        Session s = Room(4);
        Vector3 l = T(s, "LeftCurtainTouchDetector").position, r = T(s, "RightCurtainTouchDetector").position;
        // Dragging each curtain across to the other's view closes both to full width.
        s.Run("drag LeftCurtainTouchDetector RightCurtainView", "drag RightCurtainTouchDetector LeftCurtainView");
        Assert.Equal(new[] { 1f, 1f }, new[] { T(s, "LeftCurtainView").localScale.x, T(s, "RightCurtainView").localScale.x });
        Assert.Equal(0.5f, RenderSettings.ambientIntensity, 3);
        // With both curtains closed, the room light is 0.5, matching the formula in the last test:
        // 0.9 - 0.8 * 0.25 * 2.
        Assert.Equal(new[] { 0.5f, 1.2f, 0f, 0.48f }, Lights(s));

        // Targets 2.5 units outward open each curtain as far as it goes, to 0.2, which gives the
        // fully open lighting values.
        s.Run("drag LeftCurtainTouchDetector " + Mark(l + Vector3.left * 2.5f), "drag RightCurtainTouchDetector " + Mark(r + Vector3.right * 2.5f));
        Assert.Equal(0.2f, T(s, "LeftCurtainView").localScale.x, 3);
        Assert.Equal(new[] { 0.9f, 0.24f, 0.098f, 0f }, Lights(s));
    }

    [Fact]
    public void TheMobileTheAlarmClockTheWallDecorationAndThePenguinsHat()
    {
        Session s = Room(4);
        Light projector = s.Get<Light>("LightProjector");
        s.Run("tap Mobile/TouchDetector", "wait 1", "tap Mobile/TouchDetector");
        // Two taps 1 s apart turn the projector on with a single sound and turn the mobile 25 to
        // 35 degrees.
        Assert.True(projector.enabled && Count(s, "OnTapMobile") == 1);
        Assert.InRange(Angle(s, "MobileView", 1), 25f, 35f);
        // A tap 1.1 s later turns the projector off, and the mobile then holds its angle.
        s.Run("wait 1.1", "tap Mobile/TouchDetector");
        Assert.False(projector.enabled);
        float turned = Angle(s, "MobileView", 1);
        s.Run("wait 0.5");
        Assert.Equal(turned, Angle(s, "MobileView", 1));

        // Two taps 0.3 s apart give only one sound; a third tap 0.5 s after the animation counts
        // again.
        s.Run("tap AlarmClock/TouchDetector", "wait 0.3", "tap AlarmClock/TouchDetector", "wait 1.5");
        Assert.Equal("AlarmClock", s.Get<Animator>("AlarmClock").currentState);
        Assert.Equal(1, Count(s, "OnTapAlarmClock"));
        s.Run("wait 0.5", "tap AlarmClock/TouchDetector", "wait 0.3");
        Assert.Equal(2, Count(s, "OnTapAlarmClock"));

        // Each tap shows the next decoration, wrapping round: tap 1 shows Decoration2, tap 2
        // Decoration3, and tap 3 gives 3 % 3 + 1 = 1.
        for (int tap = 1; tap <= 3; tap++)
        {
            s.Run("tap WallDecoration/TouchDetector");
            Assert.Equal(new[] { 1, 2, 3 }.Select(i => i == tap % 3 + 1), Shown(s, "Decoration"));
        }

        Transform hat = T(s, "SleepHat"), penguin = T(s, "PenguinView"), room = T(s, "Rooms/Bedroom");
        Assert.Same(penguin, hat.parent);
        // Dragging the releaser off drops the hat into the room and hides the releaser.
        s.Run("drag PenguinHatReleaser Pillow2", "wait 1");
        Assert.True(room == hat.parent && !s.Find("PenguinHatReleaser").activeSelf);
        // The penguin does not accept the book, which stays in the room; it does take the hat back
        // at a fixed local position and shows the releaser again.
        s.Run("drag Book/TouchCollider PenguinView", "wait 1", "drag SleepHat/TouchCollider PenguinView", "wait 0.5");
        Assert.True(room == T(s, "Book").parent && penguin == hat.parent && s.Shown("PenguinHatReleaser"));
        Assert.True(Near(new Vector3(0f, 0.396f, 0f), hat.localPosition));
    }

    [Fact]
    public void EachInstrumentUnmutesItsChannelAndOnlyTheLastTakenOffStopsTheLoops()
    {
        Session s = Room(3, "Theatre/Stage");
        string[] instruments = { "Drum", "Guitar", "Keyboard", "Tambourine", "Trumpet" };
        for (int i = 0; i < instruments.Length; i++)
        {
            // Each instrument in turn replaces the one in the left hand, becoming the hand pivot's
            // first child, and only its own channel i is at volume 1.
            s.Run("drag " + instruments[i] + "/TouchCollider Neil/LeftArmReceiver", "wait 0.5");
            Assert.Equal(instruments[i], T(s, "Neil/View/LeftHandPivot").GetChild(0).name);
            Assert.Equal(Enumerable.Range(0, 5).Select(c => c == i ? 1f : 0f), Loops());
        }
        // With the drum moved to the right hand and the left hand emptied on the radio, the drum's
        // loop keeps playing and the music stays paused.
        s.Run("drag Drum/TouchCollider Neil/RightArmReceiver", "wait 0.5", "drag Neil/LeftHandTouchDetector Radio", "wait 0.5");
        Assert.Equal(new[] { 1f, 0f, 0f, 0f, 0f }, Loops());
        Assert.False(Music.isPlaying);
        s.Run("drag Neil/RightHandTouchDetector Radio", "wait 0.5");
        // Only after the last instrument is put down does the private playing count reach 0, and
        // the music resumes.
        Assert.Equal(0, (int)SceneKit.Get(SceneController.instance, "actualPlayingInstruments"));
        Assert.True(Music.isPlaying);
    }

    [Fact]
    public void PlushToysFillLeftThenRightAThirdIsPushedAwayAndAPillowSwapsTheBedspread()
    {
        Session s = Room(4);
        Transform bed = T(s, "BedView"), third = T(s, "ElephantPlush");
        s.Run("drag BunnyPlush/TouchCollider BedView/TouchDetector", "wait 0.5", "drag DuckPlush/TouchCollider BedView/TouchDetector", "wait 0.5",
            "drag ElephantPlush/TouchCollider BedView/TouchDetector", "wait 1");
        // The first plush toy takes the left spot (x 0.3) and the second the right spot (x -0.3);
        // the third is turned away and falls with gravity, landing clear of the bed.
        Assert.Equal(new[] { 0.3f, -0.3f }, new[] { T(s, "BunnyPlush").localPosition.x, T(s, "DuckPlush").localPosition.x });
        Assert.True(bed != third.parent && s.Get<Rigidbody>("ElephantPlush").useGravity);
        Assert.True(Mathf.Abs(third.position.x - bed.position.x) > 0.7f || third.position.z > 0.9f);
        // Taking the bunny out frees the left spot, which the elephant then fills at x 0.3, and
        // the bunny's view is reset to unit scale and no rotation.
        s.Run("drag BunnyPlush/TouchCollider Pillow2", "wait 1", "drag ElephantPlush/TouchCollider BedView/TouchDetector", "wait 0.5");
        Assert.True(bed != T(s, "BunnyPlush").parent && bed == third.parent);
        Assert.True(T(s, "BunnyPlush/View").localScale == Vector3.one && T(s, "BunnyPlush/View").localRotation == Quaternion.identity);
        Assert.Equal(0.3f, third.localPosition.x, 3);

        // Pillow1 placed in the bed moves the StartingPillow out to a fixed world spot with its
        // collider on, and shows the second bedspread.
        s.Run("drag Pillow1/TouchCollider BedView/TouchDetector", "wait 1");
        Assert.Same(bed, T(s, "Pillow1").parent);
        Assert.True(Near(new Vector3(0f, 0.835f, 0.59f), T(s, "Pillow1").localPosition));
        Assert.True(Near(new Vector3(41.6f, 0f, -2.6f), T(s, "StartingPillow").position));
        Assert.True(s.Get<BoxCollider2D>("StartingPillow/TouchCollider").enabled);
        Assert.Equal(new[] { false, true, false }, Shown(s, "BedSpread"));
        s.Run("drag StartingPillow/TouchCollider BedView/TouchDetector", "wait 1");
        Assert.Same(bed, T(s, "StartingPillow").parent);
        Assert.Equal(new[] { true, false, false }, Shown(s, "BedSpread"));
        // Putting the StartingPillow back shows the first bedspread again; each pillow placement
        // printed one success sound.
        Assert.Equal(2, Count(s, "OnSuccess"));
    }

    [Fact]
    public void TheLightFollowsBothCurtainWidthsAndEachStaysBetweenOpenAndClosed()
    {
        Session s = Room(4);
        Vector3 l = T(s, "LeftCurtainTouchDetector").position;
        s.Run("drag LeftCurtainTouchDetector " + Mark(l + Vector3.right * 0.8f), "drag RightCurtainTouchDetector " + Mark(T(s, "RightCurtainTouchDetector").position + Vector3.left * 0.5f));
        float left = T(s, "LeftCurtainView").localScale.x, right = T(s, "RightCurtainView").localScale.x;
        Assert.True(left > 0.3f && left < 0.9f && right > 0.3f && right < 0.9f && left != right);
        // Expected room light from both widths. With the curtains fully open (0.2 each), light =
        // 0.9, giving 0.24 behind the curtains, 0.098 for the sunbeam and 0 for the glow. With
        // them fully closed (1 each), light = 0.5, giving 1.2, 0 and 0.48.
        float light = 0.9f - (left - 0.2f) * 0.25f - (right - 0.2f) * 0.25f;
        Assert.Equal(Round(light, (2f - 2f * light) * 1.2f, (light - 0.5f) * 0.098f / 0.4f, (0.9f - light) * 1.2f), Lights(s));

        // Targets 6 units out in either direction clamp the width: 1 at the closed end and 0.2 at
        // the open end.
        s.Run("drag LeftCurtainTouchDetector " + Mark(l + Vector3.right * 6f), "drag LeftCurtainTouchDetector " + Mark(l + Vector3.left * 6f));
        Assert.Equal(0.2f, T(s, "LeftCurtainView").localScale.x, 4);
        s.Run("drag LeftCurtainTouchDetector " + Mark(l + Vector3.right * 6f));
        Assert.Equal(1f, T(s, "LeftCurtainView").localScale.x, 4);
    }
}
