/*
 * Plays the game from its start into the bathroom and drives the tub, bath toys, sink tap, soap
 * and toilet with scripted taps, drags and waits. It checks positions and scales, which objects
 * are shown or active, audio sources, and the printed sound lines. Each test builds its own
 * Session with Bathroom and runs commands on it in order, so every asserted value holds only for
 * the waits given, which let fills, drains, fades and door swings finish or be caught midway.
 * PutIn asks SceneController whether a child is already in the room to choose where to drag it
 * from.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BathroomSceneTests
{
    /// <summary>
    /// Seat and ToiletSeat take a dropped child, and dragging from them later moves the captured
    /// child out again.
    /// </summary>
    const string Seat = "Bathtub/ParentAnchorWhenCaptured/TouchDetector";
    const string ToiletSeat = "Toilet/ParentAnchorWhenCaptured/CaptureCharacterTouch";
    const string Doors = "Toilet/TouchDetector_TapOnDoor";

    /// <summary>
    /// Reaches the room by waiting 2 s, tapping PlayButton and waiting 14 s, then tapping
    /// ArrowRight five times, 1.2 s apart.
    /// </summary>
    static Session Bathroom()
    {
        Session s = Play.Game().Run("wait 2", "tap PlayButton", "wait 14");
        for (int i = 0; i < 5; i++)
        {
            s.Run("tap ArrowRight", "wait 1.2");
        }
        return s;
    }

    // A child dragged into the tub or the toilet: pulled from the dock straight there unless it is in the room already.
    static void PutIn(Session s, string kid, string seat)
    {
        // A child already among the actual room's characters is dragged by its own TouchCollider.
        // Otherwise the dock is opened and, a second later, the child's button TouchDetector is
        // dragged instead.
        if (SceneController.instance.GetActualRoom().RoomCharacters.Exists(c => c.name == kid))
        {
            s.Run("drag " + kid + "/TouchCollider " + seat);
            return;
        }
        s.Run("tap DockButton", "wait 1", "drag " + kid + "Button/TouchDetector " + seat);
    }

    static int Count(Session s, string line)
    {
        // Counts only lines equal to the whole string.
        return s.Lines.Count(l => l == line);
    }

    static float Y(Session s, string path)
    {
        // Local y, so this is a height measured from the object's parent.
        return s.Find(path).transform.localPosition.y;
    }

    static AudioSource Source(object script)
    {
        // Reads the field runningWaterSource by name; both Bathtub and Bathroom_Tap are read
        // through it.
        return (AudioSource)SceneKit.Get(script, "runningWaterSource");
    }

    [Fact]
    public void TheTubFillsOnATapAndABathBringsOutTheChildsClothesThenDrains()
    {
        Session s = Bathroom().Run("tap Bathtub", "wait 0.4");
        AudioSource water = Source(s.Get<Bathtub>("Bathtub"));
        Assert.True(water.isPlaying && water.loop && s.Shown("Bathtub/WaterEffect"));
        Assert.Equal(0f, Y(s, "Bathtub/WaterView"), 2);
        // Three taps in all, yet only one OnFaucetTap line. After them the water and its view
        // stand at their filled heights, and the loop and the effect are off.
        s.Run("tap Bathtub", "wait 1.2", "tap Bathtub", "wait 1");
        Assert.Equal(0.77f, Y(s, "Bathtub/BathtubWater"), 2);
        Assert.Equal(0.508f, Y(s, "Bathtub/WaterView"), 2);
        Assert.Equal(Vector3.one, s.Find("Bathtub/BathtubWater").transform.localScale);
        Assert.False(water.isPlaying || s.Shown("Bathtub/WaterEffect"));
        Assert.Equal(1, Count(s, "[sound] OnFaucetTap"));

        // Neil brings out only the boy's shirt and cap, and the girl's dress and bow stay
        // inactive.
        PutIn(s, "Neil", Seat);
        s.Run("wait 1");
        Assert.True(s.Get<Character>("Neil").IsCaptured);
        Assert.True(s.Shown("BoyShirt") && s.Shown("BoyCap"));
        Assert.False(s.Find("GirlDress").activeSelf || s.Find("GirlBow").activeSelf);
        // Dragging from the seat to the soap takes Neil out into the room, and the tub drains:
        // WaterView goes back to 0 and BathtubWater to 0.262.
        s.Run("drag " + Seat + " Soap/TapDetector", "wait 1.1");
        Assert.Same(s.Find("Rooms/Bathroom").transform, s.Find("Neil").transform.parent);
        Assert.Equal(0f, Y(s, "Bathtub/WaterView"), 2);
        Assert.Equal(0.262f, Y(s, "Bathtub/BathtubWater"), 2);
    }

    [Fact]
    public void BathToysFloatAndBobInTheTubOthersAreTurnedBackAndTheBubbleToyBubblesWhileHeld()
    {
        Session s = Bathroom().Run("drag Duck/TouchCollider Bathtub", "wait 0.5");
        Assert.Equal("WaterView", s.Find("Duck").transform.parent.name);
        float bob = s.Find("Duck/View").transform.localPosition.y;
        // The duck sits under WaterView, so filling lifts it to world y 0.708 while its View bobs
        // within 0.02 of 0.
        s.Run("tap Bathtub", "wait 2");
        Assert.Equal(0.708f, s.Find("Duck").transform.position.y, 2);
        Assert.NotEqual(bob, s.Find("Duck/View").transform.localPosition.y);
        Assert.InRange(s.Find("Duck/View").transform.localPosition.y, -0.02f, 0.02f);

        Input.Drag(s.Find("BubbleToy/TouchCollider"), s.Find("Bathtub"), 0.5f);
        // Running 0.3 s of a 0.5 s drag checks the emitter while the toy is still held. Once
        // released, the toy ends with y under 0.01 and z under -0.1.
        Host.Run(0.3f);
        Assert.True(s.Get<ParticleSystem>("BubblesEmitter").isPlaying);
        s.Run("wait 2");
        Assert.False(s.Get<ParticleSystem>("BubblesEmitter").isPlaying);
        Vector3 bubbles = s.Find("BubbleToy").transform.position;
        Assert.True(bubbles.y < 0.01f && bubbles.z < -0.1f, bubbles.ToString());

        PutIn(s, "Mia", Seat);
        // While Mia is in the tub the duck's TouchCollider is off. Once she is out, the duck
        // dropped on the floor lands at y 0 under the room, no longer kinematic.
        Assert.False(s.Get<Interactable>("Duck").TouchCollider.enabled);
        s.Run("drag " + Seat + " Soap/TapDetector", "wait 0.2", "drag Duck/TouchCollider Rooms/Bathroom/Floor", "wait 1");
        Assert.Same(s.Find("Rooms/Bathroom").transform, s.Find("Duck").transform.parent);
        Assert.Equal(0f, s.Find("Duck").transform.position.y, 2);
        Assert.False(s.Get<Rigidbody>("Duck").isKinematic);
    }

    [Fact]
    public void TheSinkTapRunsWaterWithALoopTheRoomFadesAndTheSoapSquashesAndBubbles()
    {
        Session s = Bathroom().Run("tap Bathroom_Tap");
        AudioSource water = Source(s.Get<Bathroom_Tap>("Bathroom_Tap"));
        Assert.True(s.Shown("Bathroom_Tap/Water") && water.isPlaying && water.loop);
        Assert.Contains(water, s.Get<RoomController>("Rooms/Bathroom").RoomAudioSources);
        // Leaving the room fades the registered loop to volume 0 within 2 s, and coming back
        // raises it to 1 within 1.5 s. Tapping again stops it and removes it from
        // RoomAudioSources.
        s.Run("tap ArrowRight", "wait 2");
        Assert.Equal(0f, water.volume, 2);
        s.Run("tap ArrowLeft", "wait 1.5");
        Assert.Equal(1f, water.volume, 2);
        s.Run("tap Bathroom_Tap");
        Assert.False(s.Shown("Bathroom_Tap/Water") || water.isPlaying);
        Assert.DoesNotContain(water, s.Get<RoomController>("Rooms/Bathroom").RoomAudioSources);

        Assert.False(s.Shown("Soap/Bubbles"));
        // 0.05 s after the tap the soap view is squashed, and 0.6 s later it is back to scale one.
        s.Run("tap Soap/TapDetector", "wait 0.05");
        Assert.True(s.Printed("[sound] OnTapSoap") && s.Shown("Soap/Bubbles"));
        Assert.NotEqual(Vector3.one, s.Find("Soap/SoapView").transform.localScale);
        s.Run("wait 0.6");
        Assert.Equal(Vector3.one, s.Find("Soap/SoapView").transform.localScale);
    }

    [Fact]
    public void TheToiletOpensOnATapAndAChildInsideShutsItThenItFlushesAndOpens()
    {
        Session s = Bathroom();
        Assert.False(s.Shown("Toilet/CaptureCharacter"));
        // Taps open the doors (capture area shown, LeftDoor at 90), shut them, then open them
        // again, which gives the two OpenDoor lines counted below.
        s.Run("tap " + Doors, "wait 0.4");
        Assert.True(s.Shown("Toilet/CaptureCharacter"));
        Assert.Equal(90f, s.Find("Toilet/LeftDoor").transform.localEulerAngles.y, 1);
        s.Run("tap " + Doors, "wait 0.4");
        Assert.False(s.Shown("Toilet/CaptureCharacter"));
        s.Run("tap " + Doors, "wait 0.4");

        PutIn(s, "Coco", ToiletSeat);
        // With Coco inside, a tap shuts the doors. The flush and the shown seat come only after 2
        // s more, when RightDoor stands at 270.
        s.Run("wait 0.4", "tap " + Doors);
        Assert.True(s.Get<Character>("Coco").IsCaptured);
        Assert.Equal(0f, s.Find("Toilet/LeftDoor").transform.localEulerAngles.y, 1);
        Assert.False(s.Shown(ToiletSeat) || s.Printed("[sound] ToiletFlush"));
        Assert.Equal(2, Count(s, "[sound] OpenDoor"));
        s.Run("wait 2");
        Assert.True(s.Printed("[sound] ToiletFlush") && s.Shown(ToiletSeat));
        Assert.Equal(270f, s.Find("Toilet/RightDoor").transform.localEulerAngles.y, 1);
    }

    // Fill and drain: a tap while filling is ignored, a child leaving an unfilled tub drains nothing, a tub filled with a
    // child in it brings out that child's set, a drained tub fills again, and only clothes not already out come back.
    [Fact]
    public void TubFillAndDrainStatesAndTheClothesRespawn()
    {
        Session s = Bathroom();
        PutIn(s, "Mia", Seat);
        s.Run("wait 0.5");
        Assert.False(s.Find("GirlDress").activeSelf);
        // Two taps 0.3 s apart give one OnWateringPlants line, and the tub still reaches 0.508
        // after Mia left mid-fill, without bringing out her dress.
        s.Run("tap Bathtub", "wait 0.3", "tap Bathtub", "wait 0.1", "drag " + Seat + " Soap/TapDetector", "wait 1.5");
        Assert.Equal(1, Count(s, "[sound] OnWateringPlants"));
        Assert.Equal(0.508f, Y(s, "Bathtub/WaterView"), 2);
        Assert.DoesNotContain(Host.AllComponents<AudioSource>(), a => a.isPlaying && a.clip.name == "OnWateringPlants");
        Assert.False(s.Find("GirlDress").activeSelf);

        PutIn(s, "Mia", Seat);
        s.Run("wait 1.2");
        Assert.True(s.Find("GirlDress").activeSelf && s.Find("GirlBow").activeSelf);
        Assert.False(s.Find("BoyShirt").activeSelf);
        // The dress is moved onto the duck before Mia leaves, so where it is after the refill
        // shows whether it was brought back.
        s.Run("drag GirlDress/TouchCollider Duck/TouchCollider", "drag " + Seat + " Soap/TapDetector", "wait 1.5");
        Vector3 dress = s.Find("GirlDress").transform.position;
        Assert.Equal(0f, Y(s, "Bathtub/WaterView"), 2);

        s.Run("tap Bathtub", "wait 2");
        PutIn(s, "Mia", Seat);
        s.Run("wait 1");
        // The dress is in the same place although a second OnWateringPlants line shows the refill
        // ran.
        Assert.Equal(dress, s.Find("GirlDress").transform.position);
        Assert.Equal(2, Count(s, "[sound] OnWateringPlants"));
    }

    // Busy: taps during a door's swing are dropped, and so are taps while a child is inside before the flush; after it the
    // doors close on a tap with the child kept inside and the capture area off, and the child can still be taken out.
    [Fact]
    public void TheToiletsBusyStates()
    {
        // The second tap comes 0.1 s into the opening swing, so no CloseDoor is printed and the
        // capture area stays shown.
        Session s = Bathroom().Run("tap " + Doors, "wait 0.1", "tap " + Doors, "wait 0.4");
        Assert.Equal(0, Count(s, "[sound] CloseDoor"));
        Assert.True(s.Shown("Toilet/CaptureCharacter"));

        PutIn(s, "Gus", ToiletSeat);
        // Only the first of these two taps, 0.5 s apart, shuts the doors. After 1.5 s more the
        // flush is over, and a tap shuts them again.
        s.Run("wait 0.5", "tap " + Doors, "wait 0.5", "tap " + Doors);
        Assert.Equal(1, Count(s, "[sound] CloseDoor"));
        s.Run("wait 1.5", "tap " + Doors, "wait 0.4");
        Assert.Equal(2, Count(s, "[sound] CloseDoor"));
        Assert.False(s.Shown("Toilet/CaptureCharacter"));
        Assert.True(s.Get<Character>("Gus").IsCaptured && s.Shown(ToiletSeat));
        // Dragging from the seat to the floor takes Gus out even with the doors shut.
        s.Run("drag " + ToiletSeat + " Rooms/Bathroom/Floor", "wait 0.5");
        Assert.False(s.Get<Character>("Gus").IsCaptured);
        Assert.Same(s.Find("Rooms/Bathroom").transform, s.Find("Gus").transform.parent);
    }
}
